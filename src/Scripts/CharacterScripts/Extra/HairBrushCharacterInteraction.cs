/*
 * Lets an item change a character's haircut while it is held over the head. The condition check
 * claims one character at a time. Hovering starts a coroutine that waits a second, toggles the
 * haircut with particles and sound, and restarts itself. This repeats until a drag exit or a drop
 * stops it and releases the claim.
 */
using CalviLioKit;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The <see cref="HairBrushCharacterInteraction"/> scripts allows brush character hair.
/// </summary>
public class HairBrushCharacterInteraction : CharacterInteraction
{
    private CharacterProperty characterToReact;
    private IEnumerator changeHaircutDelayed;

    private bool isWaitingForHaircut;

    /// <summary>
    /// Matches the head only, for any age but Baby and only when the character has an appearance
    /// component. It stores the character, so a second character is refused until this one is
    /// released.
    /// </summary>
    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if(receiverBodyPart == CharacterBodyPart.Head && this.characterToReact == null && character.characterAge != CharacterAge.Baby)
        {
            if (character.appearance != null)
            {
                this.characterToReact = character;
                return true;
            }
        }

        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable=false)
    {
        // The waiting flag keeps repeated drag-over calls from starting extra coroutines.
        if (character == this.characterToReact && isWaitingForHaircut == false)
        {
            this.isWaitingForHaircut = true;
            this.changeHaircutDelayed = this.ChangeHaircut();
            this.StartCoroutine(this.changeHaircutDelayed);
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if(character == this.characterToReact)
        {
            this.StopChangingHaircut();
            this.characterToReact = null;
        }
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (character == this.characterToReact)
        {
            this.StopChangingHaircut();
            this.characterToReact = null;
        }

        return false;
    }

    /// <summary>
    /// The coroutine replaces this field with its successor before starting it, so the field always
    /// refers to the one that is running.
    /// </summary>
    private void StopChangingHaircut()
    {
        this.isWaitingForHaircut = false;

        if (this.changeHaircutDelayed != null)
        {
            this.StopCoroutine(this.changeHaircutDelayed);
        }
    }

    private IEnumerator ChangeHaircut()
    {
        // Example: held for 2.5 seconds, the haircut toggles twice, at 1s and 2s.
        yield return new WaitForSeconds(1f);

        if(this.characterToReact != null)
        {
            if (this.characterToReact.appearance != null)
            {
                // The particles appear 0.4 units above the head container.
                EffectsController.instance.ShowSuccessParticles(this.characterToReact.containerHead.position + new Vector3(0, 0.4f, 0), true);
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess);

                this.characterToReact.appearance.ToggleHaircut();
            }
        }

        // Restarting itself makes the toggle repeat every second while the drag continues.
        this.changeHaircutDelayed = this.ChangeHaircut();
        this.StartCoroutine(this.changeHaircutDelayed);
    }
}
