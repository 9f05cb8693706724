/*
 * Reacts when an item is dragged into the trigger zone of one body part of a character. During the
 * condition check it picks a CharacterInteraction from the dragged item and keeps it. Drag-over,
 * exit and drop are then forwarded to that interaction with this body part. It also turns the
 * character's gaze toward a free hand while a wearable item hovers over that arm.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The <see cref="CharacterExtremityReceiver"/> script detect drag in correct extremity body part trigger zone.
/// </summary>
public class CharacterExtremityReceiver : ReceiverReaction
{
    public CharacterBodyPart receiverBodyPart;

    private CharacterProperty character;
    private CharacterInteraction actualCharacterInteraction;

    private Interactable interactableWatched;

    /// <summary>
    /// Drags of the character itself and drags while the character is in the dock are rejected
    /// before any interaction is examined.
    /// </summary>
    public override bool CheckReactionConditions(Interactable interactable)
    {
        //If player drags character itself
        if (interactable == this.character.interactable)
        {
            return false;
        }

        //If player drags character itself in doll house
        if (this.character.isCharacterInDock)
        {
            return false;
        }

        //Ignore interaction type and select random interaction based on condition
        if (this.interactableToReact == null && interactable.characterInteractions.Length > 0)
        {
            // A new interaction is chosen only while nothing is pending, and the first one in
            // array order whose conditions pass wins.
            foreach (CharacterInteraction characterInteraction in interactable.characterInteractions)
            {
                if (characterInteraction.CheckReactionConditions(this.character, this.receiverBodyPart))
                {
                    this.actualCharacterInteraction = characterInteraction;
                    return true;
                }
            }
        }

        return false;
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (this.interactableToReact == interactable)
        {
            // The hand look is stopped before the drop is forwarded, whatever the interaction
            // decides.
            this.character.stateController.StopLookingHand();

            // The pending state is cleared only when the interaction reports that it handled the
            // drop. Otherwise it is kept.
            if (this.actualCharacterInteraction.OnDropOverCharacter(this.character, this.receiverBodyPart))
            {
                this.interactableToReact = null;
                this.actualCharacterInteraction = null;
                return true;
            }
        }

        return false;
    }

    public override void OnDragExit(Interactable interactable)
    {
        if (this.interactableToReact == interactable)
        {
            this.character.stateController.StopLookingHand();

            this.actualCharacterInteraction.OnDragExitCharacter(this.character, this.receiverBodyPart);

            this.interactableToReact = null;
            this.actualCharacterInteraction = null;
        }
    }

    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        // The gaze turns to a hand only for a wearable item over the matching arm, when that hand
        // holds nothing and no other receiver has claimed the drag.
        if (this.interactableToReact == interactable)
        {
            //While has hand free
            if (interactable.wearable && this.receiverBodyPart == CharacterBodyPart.LeftArm && this.character.leftHandInteractable == null && isCapturedByOtherReceiver == false)
            {
                this.character.stateController.LookAtHand(this.receiverBodyPart);
            }
            else if (interactable.wearable && receiverBodyPart == CharacterBodyPart.RightArm && this.character.rightHandInteractable == null && isCapturedByOtherReceiver == false)
            {
                this.character.stateController.LookAtHand(this.receiverBodyPart);
            }

            // Every drag-over of the pending item is forwarded and reported as handled.
            this.actualCharacterInteraction.OnDragOverCharacter(this.character, this.receiverBodyPart, isCapturedByOtherReceiver);

            return true;
        }

        return false;
    }

    private void Awake()
    {
        this.character = GetComponentInParent<CharacterProperty>();
    }
}
