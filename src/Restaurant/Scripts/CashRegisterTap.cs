/*
 * Toggles the register drawer on tap with a squash-and-stretch of the register body. isDrawerOpen,
 * CloseDrawer and ShowBounceTransition let the money receiver react to payments.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class CashRegisterTap : MonoBehaviour, IPointerClickHandler
{
	public Transform cashRegister;
	public Transform cashRegisterDrawer;

	public bool isDrawerOpen { get; private set; }


	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (isDrawerOpen)
		{
			isDrawerOpen = false;

			cashRegisterDrawer.DOLocalMoveZ(0f, 0.1f).SetEase(Ease.OutExpo).SetDelay(0.1f);

			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.closeCashRegister);
		}

		else
		{
			isDrawerOpen = true;

			// Opening waits 0.4s so the drawer slides out as the body lands from its hop, while
			// closing starts at 0.1s.
			cashRegisterDrawer.DOLocalMoveZ(0.5f, 0.1f).SetDelay(0.4f);

			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.openCashRegister);
		}


		// Body timeline: from 0 to 0.1s it squashes to 1.1/0.8/1.1; from 0.1 to 0.2s it stretches
		// to 0.8/1.2/0.8 and jumps to Y 0.3; from 0.2 to 0.4s it drops to Y 0; from 0.4 to 0.6s it
		// settles to scale 1 with overshoot.
		cashRegister.DOScale(new Vector3(1.1f, 0.8f, 1.1f), 0.1f).SetEase(Ease.InOutSine);
		cashRegister.DOLocalMoveY(0.3f, 0.1f).SetEase(Ease.OutExpo).SetDelay(0.1f);
		cashRegister.DOScale(new Vector3(0.8f, 1.2f, 0.8f), 0.1f).SetDelay(0.1f);
		cashRegister.DOLocalMoveY(0f, 0.2f).SetEase(Ease.InExpo).SetDelay(0.2f);
		cashRegister.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(0.4f);

		Singleton<EffectsController>.instance.ShowTapParticles(cashRegister.position, true);
	}


	public void ShowBounceTransition()
	{
		cashRegister.DOScale(new Vector3(1.2f, 0.8f, 1.2f), 0.1f).SetEase(Ease.InOutSine);
		cashRegister.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
	}


	/// <summary>
	/// Closes without the hop: the drawer eases back over 0.3s, the body bounces and the close
	/// sound plays.
	/// </summary>
	public void CloseDrawer(bool isStart = false)
	{
		isDrawerOpen = false;
		cashRegisterDrawer.DOLocalMoveZ(-0.05f, 0.3f).SetEase(Ease.InBack);

		ShowBounceTransition();

		Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.closeCashRegister);
	}
}
