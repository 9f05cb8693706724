/*
 * Lets sunscreen held over any character's head toggle its skin color once per second while it
 * stays there. One character at a time is claimed in characterToReact. Drag-over starts a
 * coroutine that restarts itself, and drag-exit or drop stops it and frees the claim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SunscreenCharacterInteraction : CharacterInteraction
{
	private CharacterProperty characterToReact;

	private IEnumerator changeSkinColorDelayed;

	private bool isWaitingForChangeSkinColor;

	public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		// Any age or gender qualifies; only the head, a present appearance and no existing claim
		// are checked.
		if (receiverBodyPart == CharacterBodyPart.Head && characterToReact == null && character.appearance != null)
		{
			characterToReact = character;
			return true;
		}
		return false;
	}

	public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
	{
		// The waiting flag keeps repeated drag-over calls from stacking extra coroutines.
		if (character == characterToReact && !isWaitingForChangeSkinColor)
		{
			isWaitingForChangeSkinColor = true;
			changeSkinColorDelayed = ChangeSkinColor();
			StartCoroutine(changeSkinColorDelayed);
		}
	}

	public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		if (character == characterToReact)
		{
			StopChangingSkinColor();
			characterToReact = null;
		}
	}

	public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		if (character == characterToReact)
		{
			StopChangingSkinColor();
			characterToReact = null;
		}
		return false;
	}

	private void StopChangingSkinColor()
	{
		isWaitingForChangeSkinColor = false;
		// Stops whichever cycle changeSkinColorDelayed currently points to, which is always the
		// latest one.
		if (changeSkinColorDelayed != null)
		{
			StopCoroutine(changeSkinColorDelayed);
		}
	}

	private IEnumerator ChangeSkinColor()
	{
		yield return new WaitForSeconds(1f);
		if (characterToReact != null && characterToReact.appearance != null)
		{
			CalviLioKit.Singleton<EffectsController>.instance.ShowSuccessParticles(characterToReact.containerHead.position + new Vector3(0f, 0.4f, 0f), true);
			CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.OnSuccess);
			characterToReact.appearance.ToggleSkinColor();
		}
		// Holding for 2.5 s toggles the skin color twice, at 1 and 2 s; leaving before 1 s toggles
		// nothing.
		changeSkinColorDelayed = ChangeSkinColor();
		StartCoroutine(changeSkinColorDelayed);
	}
}
