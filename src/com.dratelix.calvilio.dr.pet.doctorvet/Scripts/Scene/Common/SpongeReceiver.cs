/*
 * Reacts only to the bathroom sponge, showing sponge particles while it is dragged over the
 * receiver and the shower holds a character.
 */
using UnityEngine;

public class SpongeReceiver : ReceiverReaction
{
	public SpongeParticles spongeParticles;

	public CharacterCaptor showerCaptor;

	private bool isShowingParticles;

	public override bool CheckReactionConditions(Interactable interactable)
	{
		if (interactable.interactableType == InteractableType.BathroomSponge)
		{
			return true;
		}
		return false;
	}

	public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
	{
		// Checked on drag-over only; once started, the particles keep running until drag exit,
		// even if the shower releases its character.
		if (!isShowingParticles && showerCaptor.characterCaptured != null)
		{
			spongeParticles.OnDraggingOverShower();
			isShowingParticles = true;
		}
		return false;
	}

	public override void OnDragExit(Interactable interactable)
	{
		if (isShowingParticles)
		{
			spongeParticles.OnDragEndOverShower();
			isShowingParticles = false;
		}
	}
}
