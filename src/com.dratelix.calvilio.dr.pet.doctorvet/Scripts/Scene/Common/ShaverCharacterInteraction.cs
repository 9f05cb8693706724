/*
 * Lets a shaver held over an adult male character's head toggle the beard once per second for as
 * long as it stays there. CheckReactionConditions claims one character at a time in
 * characterToReact. Drag-over starts a coroutine that restarts itself, and drag-exit or drop stops
 * it and frees the claim.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShaverCharacterInteraction : CharacterInteraction
{
	private CharacterProperty characterToReact;

	private IEnumerator changeBeardDelayed;

	private bool isWaitingForChangeBeard;

	public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		// Claims the character only if none is held, so a second character is refused until exit
		// or drop clears the field.
		if (character.characterAge == CharacterAge.Adult && character.characterGender == CharacterGender.Male && receiverBodyPart == CharacterBodyPart.Head && characterToReact == null && character.appearance != null)
		{
			characterToReact = character;
			return true;
		}
		return false;
	}

	public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
	{
		// The waiting flag stops repeated drag-over calls from starting extra coroutines; it stays
		// true while the loop runs.
		if (character == characterToReact && !isWaitingForChangeBeard)
		{
			isWaitingForChangeBeard = true;
			changeBeardDelayed = ChangeBeard();
			StartCoroutine(changeBeardDelayed);
		}
	}

	public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		if (character == characterToReact)
		{
			StopChangingBeard();
			characterToReact = null;
		}
	}

	public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
	{
		if (character == characterToReact)
		{
			StopChangingBeard();
			characterToReact = null;
		}
		return false;
	}

	private void StopChangingBeard()
	{
		isWaitingForChangeBeard = false;
		if (changeBeardDelayed != null)
		{
			// The loop replaces changeBeardDelayed on each cycle, so stopping this field stops the
			// step that is currently running.
			StopCoroutine(changeBeardDelayed);
		}
	}

	private IEnumerator ChangeBeard()
	{
		yield return new WaitForSeconds(1f);
		if (characterToReact != null && characterToReact.appearance != null)
		{
			CalviLioKit.Singleton<EffectsController>.instance.ShowSuccessParticles(characterToReact.containerHead.position + new Vector3(0f, 0.4f, 0f), true);
			CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.OnSuccess);
			characterToReact.appearance.ToggleBeard();
		}
		// Starts the next cycle as this one ends; for example, holding for 3.5 s toggles the beard
		// three times, at 1, 2 and 3 s.
		changeBeardDelayed = ChangeBeard();
		StartCoroutine(changeBeardDelayed);
	}
}
