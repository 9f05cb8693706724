/*
 * Animates an incubator lid and toggles its screen and light in reply to character-captor events.
 * Dragging a character over raises the lid to local y 1, and leaving lowers it to 0. Capture
 * lowers the lid and turns the screen and light on; release turns them off and raises the lid
 * again. isAnimating stops repeated drag-over calls from restarting the raise tween, and exit and
 * release clear it. isGameStarted becomes true once the game state reaches Playing, and it keeps
 * the heart-monitor sound silent until then.
 */
using DG.Tweening;
using UnityEngine;

public class Incubator : MonoBehaviour, ICharacterCaptorEvents
{
	public Transform vetIncubatorTop;

	public GameObject vetIncubatorScreen;

	public GameObject vetIncubatorLight;

	private Tween transitionTween;

	private bool isAnimating;

	private bool isGameStarted;

	void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
	{
		// The interface path folds in isGameStarted and the public method checks it again, so both
		// paths stay silent before play starts.
		OnCharacterCaptured(playSound && isGameStarted);
	}

	void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
	{
		OnCharacterReleased();
	}

	void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
	{
		OnCharacterExit();
	}

	void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
	{
		OnCharacterOver();
	}

	public void OnCharacterCaptured(bool playSound = true)
	{
		vetIncubatorScreen.SetActive(true);
		vetIncubatorLight.SetActive(true);
		// Killing the running tween first keeps a half-finished raise from fighting the lowering
		// tween on the same axis.
		CancelTween();
		transitionTween = vetIncubatorTop.DOLocalMoveY(0f, 1f).SetEase(Ease.OutExpo);
		if (playSound && isGameStarted)
		{
			CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.heartMonitor);
		}
	}

	public void OnCharacterReleased()
	{
		vetIncubatorScreen.SetActive(false);
		vetIncubatorLight.SetActive(false);
		// Cleared before AnimateOver so the raise always starts after a release, even if a
		// drag-over had set the flag.
		isAnimating = false;
		AnimateOver();
	}

	public void OnCharacterOver()
	{
		AnimateOver();
	}

	public void OnCharacterExit()
	{
		isAnimating = false;
		AnimateExit();
	}

	private void CancelTween()
	{
		if (transitionTween != null)
		{
			transitionTween.Kill();
		}
	}

	private void AnimateOver()
	{
		if (!isAnimating)
		{
			isAnimating = true;
			CancelTween();
			transitionTween = vetIncubatorTop.DOLocalMoveY(1f, 0.5f).SetEase(Ease.OutExpo);
		}
	}

	private void AnimateExit()
	{
		CancelTween();
		transitionTween = vetIncubatorTop.DOLocalMoveY(0f, 1f).SetEase(Ease.InOutExpo);
	}

	private void OnGameStateChanged()
	{
		GameState gameState = CalviLioKit.Singleton<GameManager>.instance.gameState;
		// Only sets the flag; later state changes never clear it.
		if (gameState == GameState.Playing)
		{
			isGameStarted = true;
		}
	}

	private void Start()
	{
		CalviLioKit.Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
	}

	private void OnDestroy()
	{
		// Unsubscribes only while the manager instance still exists.
		if (CalviLioKit.Singleton<GameManager>.instance != null)
		{
			CalviLioKit.Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
		}
	}
}
