/*
 * Accepts only ATM money dropped on the register. It plays success particles and sound, disposes
 * of the bill, and closes the drawer if open or bounces the register if not. It then triggers a
 * thank-you animation on the character held at the counter.
 */
using UnityEngine;

public class CashRegisterMoneyReceiver : ReceiverReaction
{
	public CashRegisterTap cashRegisterTap;
	public CharacterCaptor counterCaptor;


	public override bool CheckReactionConditions(Interactable interactable)
	{
		if (interactable.interactableType == InteractableType.ATMMoney)
		{
			return true;
		}

		else return false;
	}


	public override bool OnDropOver(Interactable interactable)
	{
		if (interactable.interactableType == InteractableType.ATMMoney)
		{
			CalviLioKit.Singleton<EffectsController>.instance.ShowSuccessParticles(Camera.main.WorldToScreenPoint(interactable.transform.position));
			CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.OnSuccess);

			// The drawer and bounce feedback need a disposable on the bill; the success effects
			// play either way.
			if (interactable.disposable)
			{
				interactable.disposable.Dispose();

				if (cashRegisterTap.isDrawerOpen)
                    cashRegisterTap.CloseDrawer();
				else
				{
					cashRegisterTap.ShowBounceTransition();
				}
			}
			
			// Both checks are needed: the captor is optional and may hold no character.
			if(counterCaptor != null && counterCaptor.characterCaptured != null)
			{
				counterCaptor.characterCaptured.view.GetComponent<Animator>().SetTrigger("ThankYou");
			}

			return true;
		}

		else return false;
	}
}
