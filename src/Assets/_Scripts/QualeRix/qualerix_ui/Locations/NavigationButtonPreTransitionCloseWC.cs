/*
 * Before leaving, triggers the wc door's tap reaction (with no event data) if
 * wcDoorMoveTransform.isEnabled is set, and hides wcGroup after 0.5 s. Otherwise it hides the
 * group at once. The group is shown again when any navigation ends on
 * locationNavigationController.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonPreTransitionCloseWC : NavigationButtonPreTransition {
 public TapReaction wcDoorTapReaction;
 public FeedbackActionMoveTransform wcDoorMoveTransform;
 public GameObject wcGroup;

 public LocationNavigationController locationNavigationController;

 public override void BeforeTransitionStarts() {
  if (wcDoorMoveTransform.isEnabled) {
   wcDoorTapReaction.TriggerTapReaction(null);
   DOVirtual.DelayedCall(0.5f, DisableWCGroup);
  } else {
   DisableWCGroup();
  }
 }

 private void DisableWCGroup() {
  wcGroup.SetActive(false);
 }

 private void EnableWCGroupIfInLocation() {
  if (CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation == locationNavigationController) {
   wcGroup.SetActive(true);
  }
 }

 void Awake() {
  CalviLioKit.Singleton<SceneNavigationController>.instance.navigationMovementEnded += EnableWCGroupIfInLocation;
 }
}
