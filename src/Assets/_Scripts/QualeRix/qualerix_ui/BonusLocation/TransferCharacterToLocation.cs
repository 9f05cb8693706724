/*
 * Moves a dragged interactable to another location after it is held over this receiver for one
 * second. Dragging over starts a delayed call. Leaving, dropping, or ending without a reaction
 * cancels it. When the delay finishes, the interactable joins the scene's common group and the
 * navigation button is tapped, which starts navigation to the button's location.
 * isTransferringCharacter keeps repeated drag-over reports from stacking more delayed calls.
 */
using DG.Tweening;
using UnityEngine;

public class TransferCharacterToLocation : ReceiverReaction {
 public NavigationButton navigationButton;
 public bool isBackMovement;

 private bool releaseCharacterAfterTransition;
 private bool isTransferringCharacter;
 private Tween delayedTransferCharacter;

 /// <summary>
 /// Accepts the interactable only when the button's location may be entered and the interactable
 /// either has a character or carries AllowInteractableTransfer.
 /// </summary>
 public override bool CheckReactionConditions(Interactable interactable) {
  if (navigationButton.buttonLocation.CheckIfIsAllowedToEnter()) {
   if (interactable.character) {
    return true;
   }
   if (interactable.GetComponent<AllowInteractableTransfer>()) {
    return true;
   }
  }

  return false;
 }

 public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false) {
  if (!isTransferringCharacter && interactable == interactableToReact) {
   isTransferringCharacter = true;
   delayedTransferCharacter = DOVirtual.DelayedCall(1f, StartCharacterTransfer);
  }
  
  return false;
 }
 
 public override void OnDragExit(Interactable interactable) {
  if (interactable == interactableToReact) {
   StopCharacterTransfer();
  }
 }

 public override bool OnDropOver(Interactable interactable) {
  if (interactable == interactableToReact) {
   StopCharacterTransfer();
  }
  
  return false;
 }

 public override void OnDropWithoutReaction(Interactable interactable) {
  if (interactable == interactableToReact) {
   StopCharacterTransfer();
  }
 }

 /// <summary>
 /// Kill(false) drops the pending call without running StartCharacterTransfer; the flag reset lets
 /// a later drag-over start a new countdown.
 /// </summary>
 private void StopCharacterTransfer() {
  if (isTransferringCharacter) {
   isTransferringCharacter = false;

   if (delayedTransferCharacter != null) {
    delayedTransferCharacter.Kill(false);
   }
  }
 }

 private void StartCharacterTransfer() {
  if (interactableToReact != null) {
   CalviLioKit.Singleton<SceneNavigationController>.instance.sceneCommonGroup.AddInteractableToCommonGroup(interactableToReact, isBackMovement);
   navigationButton.NavigationButtonTapped();
  }
 }
}
