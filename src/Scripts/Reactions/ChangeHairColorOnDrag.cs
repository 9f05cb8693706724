/*
 * Toggles a character's hair colour about once a second while an item is held over its head.
 * CheckReactionConditions claims one character that has an appearance. Dragging over that
 * character starts a repeating coroutine. Dragging away or dropping stops the coroutine and frees
 * the claim, so another character can be chosen next time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CalviLioKit;

public class ChangeHairColorOnDrag : CharacterInteraction
{
    private CharacterProperty characterToReact;
    private IEnumerator changeHairColorDelayed;
    private bool isWaitingForChangingHairColor;

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // Only one character is claimed at a time; a second character is refused until the first
        // is released.
        if (receiverBodyPart == CharacterBodyPart.Head && characterToReact == null && character.appearance != null)
        {
            characterToReact = character;
            return true;
        }

        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
    {
        // isWaitingForChangingHairColor stops repeated drag-over events from starting extra
        // coroutines.
        if (character == characterToReact && !isWaitingForChangingHairColor)
        {
            isWaitingForChangingHairColor = true;
            changeHairColorDelayed = ChangeHairColor();
            StartCoroutine(changeHairColorDelayed);
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (character == characterToReact)
        {
            StopChangingHairColor();
            characterToReact = null;
        }
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (character == characterToReact)
        {
            StopChangingHairColor();
            characterToReact = null;
        }
        // A drop always returns false, even after a colour change.
        return false;
    }

    private void StopChangingHairColor()
    {
        isWaitingForChangingHairColor = false;
        // Only the latest enumerator is stored, which is why ChangeHairColor saves each new one
        // before starting it.
        if (changeHairColorDelayed != null)
        {
            StopCoroutine(changeHairColorDelayed);
        }
    }

    private IEnumerator ChangeHairColor()
    {
        yield return new WaitForSeconds(1f);

        // Rechecked after the wait because the claim may have been cleared, or the appearance
        // removed, during that second.
        if (characterToReact != null && characterToReact.appearance != null)
        {
            EffectsController.instance.ShowSuccessParticles(characterToReact.containerHead.position + new Vector3(0f, 0.4f, 0f), true);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnSuccess);
            characterToReact.appearance.ToggleHairColor();
        }

        // The coroutine starts a new copy of itself, so the colour keeps toggling every second
        // until StopChangingHairColor stops the stored copy.
        changeHairColorDelayed = ChangeHairColor();
        StartCoroutine(changeHairColorDelayed);
    }

}
