/*
 * Accepts a toilet paper roll dropped on it: the drop refills the parent dispenser, disposes of
 * the roll and clears the receiver's pending interactable.
 */
using UnityEngine;

public class ToiletPaperReceiver : ReceiverReaction
{
	private ToiletPaperDispenser dispenser;

	public override bool CheckReactionConditions(Interactable interactable)
	{
		if (interactable.interactableType == InteractableType.ToiletPaperRoll)
		{
			return true;
		}
		return false;
	}

	public override bool OnDropOver(Interactable interactable)
	{
		if (interactable.interactableType == InteractableType.ToiletPaperRoll)
		{
			dispenser.RefillToiletPaper();
			interactable.disposable.Dispose();
			SetInteractableToReact(null);
			return true;
		}
		return false;
	}

	private void Awake()
	{
		// Searches upward, so this receiver must sit on or below a ToiletPaperDispenser.
		dispenser = GetComponentInParent<ToiletPaperDispenser>();
	}
}
