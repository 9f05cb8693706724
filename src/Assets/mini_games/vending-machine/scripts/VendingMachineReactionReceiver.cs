/*
 * Takes a dropped orange bottle that can be disposed and destroys it with a puff of smoke.
 */
using CalviLioKit;
using UnityEngine;

public class VendingMachineReactionReceiver : ReceiverReaction
{
	public override bool CheckReactionConditions(Interactable interactable)
	{
		// Accepts only when no interactable is pending yet. The item must be an OrangeBottle and
		// must have a disposable.
		if(interactableToReact == null && interactable.disposable != null && interactable.interactableType == InteractableType.OrangeBottle)
		{
			return true;
		}

		return false;
	}

	public override bool OnDropOver(Interactable interactable)
	{
		// Only the interactable recorded as pending is consumed. Clearing the slot lets the next
		// bottle be accepted.
		if(interactableToReact == interactable)
		{
			Singleton<EffectsController>.instance.ShowSmokeParticles(transform.position, true);
			interactable.disposable.Dispose();
			interactableToReact = null;
			return true;
		}

		return false;
	}
}
