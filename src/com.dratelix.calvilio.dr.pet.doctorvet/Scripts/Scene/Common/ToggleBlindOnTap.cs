/*
 * Opens or closes a blind on each feedback tap by flipping isEnabled, then tweening the screen's Y
 * scale and the bar's local Y together over 0.4 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleBlindOnTap : MonoBehaviour, IFeedbackAction
{
	public Transform blindScreenView;

	public Transform blindBarView;

	private bool isEnabled;

	public void CloseBlind()
	{
		// Killing both tweens first lets a tap during an animation reverse the blind from where it
		// currently is.
		blindScreenView.DOKill();
		blindBarView.DOKill();
		blindScreenView.DOScaleY(1f, 0.4f).SetEase(Ease.InBack);
		blindBarView.DOLocalMoveY(-0.34f, 0.4f).SetEase(Ease.InBack);
		isEnabled = false;
	}

	public void OpenBlind()
	{
		blindScreenView.DOKill();
		blindBarView.DOKill();
		blindScreenView.DOScaleY(20f, 0.4f).SetEase(Ease.OutBack);
		blindBarView.DOLocalMoveY(-2.5f, 0.4f).SetEase(Ease.OutBack);
		isEnabled = true;
	}

	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
	{
		// Flipped here, then set to the same value again by the method that is called.
		isEnabled = !isEnabled;
		if (isEnabled)
		{
			OpenBlind();
		}
		else
		{
			CloseBlind();
		}
	}
}
