/*
 * Lets a human character eat a dragged item at the face. While the item hovers over the face the
 * character opens its mouth, and leaving sets the state back. Dropping on the face freezes the
 * item's physics and touch, draws it on top, switches the character to eating and notifies sibling
 * IEdibleEvents listeners. The item is then tweened toward the mouth and shrunk to nothing over
 * half a second. When the shrink completes, DisposeEdible restores the layer and, if a disposable
 * is attached, restores physics and transform before disposing the item.
 */
using UnityEngine;
using DG.Tweening;


public class EdibleProperty : CharacterInteraction
{
    public CharacterAge[] supportedAges;
    private IEdibleEvents[] edibleEvents;

    public override bool shouldCharacterLook
    {
        get
        {
            return false;
        }
        protected set
        {
        }
    }

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // This is the same gate as DrinkableProperty but without a single-character claim, so
        // several characters can qualify.
        if (character.characterSpecies == CharacterSpecies.Human && receiverBodyPart == CharacterBodyPart.Face)
        {
            if ((character.characterCaptor != null && character.characterCaptor.allowEdiblesAndDrinks)
                || character.characterCaptor == null)
            {
                foreach (CharacterAge characterAge in supportedAges)
                {
                    if (characterAge == character.characterAge)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
    {
        // Checking isOpeningMouth avoids requesting the state again on every drag-over call.
        if (receiverBodyPart == CharacterBodyPart.Face && !character.stateController.isOpeningMouth)
        {
            character.stateController.SetState(CharacterState.OpeningMouth);
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (receiverBodyPart == CharacterBodyPart.Face && character.stateController.isOpeningMouth)
        {
            character.stateController.SetState(character.stateController.characterState);
        }
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (receiverBodyPart == CharacterBodyPart.Face)
        {
            // The busy flag, disabled gravity, zeroed velocity and kinematic body keep physics
            // from moving the item during the tween; turning off the touch detector stops it being
            // picked up mid-eat.
            interactable.SetBusy(true);
            interactable.interactableRigidbody.useGravity = false;
            interactable.interactableRigidbody.velocity = Vector3.zero;
            interactable.interactableRigidbody.isKinematic = true;
            interactable.surfaceCollider.enabled = false;
            interactable.touchDetector.SetActive(false);
            Interactable.SetViewLayer(interactable.view, interactable.onTopLayer);

            Vector3 toMouthPosition = character.containerMouth.position;
            // Fixed offset from the mouth anchor: 0.2 up and 0.35 along negative z.
            toMouthPosition += new Vector3(0, 0.2f, -0.35f);

            character.stateController.SetState(CharacterState.Eating);

            // Listeners run before the tweens start.
            for (int i = 0; i < edibleEvents.Length; i++)
            {
                edibleEvents[i].OnCharacterEatEdible(character);
            }

            interactable.view.transform.DOMove(toMouthPosition, 0.5f);
            // Disposal is driven by the scale tween's completion; both tweens last 0.5 s, so the
            // move has ended by then too.
            interactable.view.transform.DOScale(Vector3.zero, 0.5f).OnComplete(DisposeEdible);

            return true;
        }

        return false;
    }

    private void DisposeEdible()
    {
        Interactable.SetViewLayer(interactable.view, interactable.oldLayer);

        // Without a disposable, only the layer is restored.
        if (interactable.disposable != null)
        {
            interactable.interactableRigidbody.useGravity = true;
            interactable.interactableRigidbody.velocity = Vector3.zero;
            interactable.interactableRigidbody.isKinematic = false;
            interactable.surfaceCollider.enabled = true;
            interactable.touchDetector.SetActive(true);
            // Resetting the view's position and scale undoes the move and shrink tweens before
            // Dispose.
            interactable.view.transform.localPosition = Vector3.zero;
            interactable.view.transform.localScale = Vector3.one;

            interactable.disposable.Dispose();
        }
    }

    private void Start()
    {
        edibleEvents = GetComponents<IEdibleEvents>();
    }
}
