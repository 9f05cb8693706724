/*
 * Runs a looping ambulance cycle with DOTween. CallAmbulance drives it in along a fixed path, and
 * AmbulanceArriving opens the doors and shows the character receiver. Only after the doors finish
 * opening do isWaiting and the storage and receiver colliders turn on. A click while waiting
 * starts RideAmbulance, which closes the doors, hides the receiver, drives off and calls the
 * ambulance back five seconds later. Start begins directly in the arriving state. Every sound is
 * gated on the object being active and the game having reached Playing.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class AmbulanceController : MonoBehaviour, IPointerClickHandler
{
	/// <summary>
	/// True only from the moment the doors finish opening until the next click; it gates both
	/// clicks and CallAmbulance.
	/// </summary>
	public bool isWaiting { get; private set; }


	/// <summary>
	/// SetFloat changes the material asset itself, so every renderer sharing it scrolls or stops
	/// together.
	/// </summary>
	public Material lightsMaterial;
	[Space(12)]

	public Transform ambulanceDoorL;
	public Transform ambulanceDoorR;

	//Receivers
	[Space(12), Header("Receivers")]
	public GameObject stretcherStorage;
	public GameObject wheelchairStorage;
	public GameObject characterReceiver;


	/// <summary>
	/// Becomes true on the first switch to Playing and is never cleared here, so the arrival run
	/// from Start is silent.
	/// </summary>
	private bool isGameStarted;


	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		if (isWaiting)
		{
			RideAmbulance();
		}
	}


	public void CallAmbulance()
	{
		if (!isWaiting)
		{
			// Stops leftover transform tweens so they do not fight the fixed start pose set below.
			transform.DOKill();

			transform.localPosition = new Vector3(23.6f, 0f, 42.9f);
			transform.localRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));

			// Timeline: from 0 to 2s it swings from -90 to 0 yaw while X eases to 34.1 and Z to
			// 32.3; from 2 to 4.33s it runs straight to Z 10.15; from 4.33 to 5.66s it turns to 90
			// yaw toward X 29.66, Z 5.15; from 5.66 to 7.16s it overshoots into X 27.3, then
			// arrives.
			transform.DOLocalRotate(Vector3.zero, 2f);
			transform.DOLocalMoveX(34.1f, 2f).SetEase(Ease.OutQuad);
			transform.DOLocalMoveZ(32.3f, 2f).SetEase(Ease.InQuad);
			transform.DOLocalMoveZ(10.15f, 2.33f).SetEase(Ease.Linear).SetDelay(2f);
			transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 1.33f).SetDelay(4.33f);
			transform.DOLocalMoveX(29.66f, 1.33f).SetEase(Ease.InQuad).SetDelay(4.33f);
			transform.DOLocalMoveZ(5.15f, 1.33f).SetEase(Ease.OutQuad).SetDelay(4.33f);
			transform.DOLocalMoveX(27.3f, 1.5f).SetEase(Ease.OutBack).SetDelay(5.66f).OnStart(() => PlayAmbulanceComingSound()).OnComplete(() => AmbulanceArriving());

			PlayAmbulanceSirenComingSound();
		}
	}


	public void RideAmbulance()
	{
		// Cleared first so clicks during departure do nothing, and colliders go off before the
		// receiver is hidden, while it is still active.
		isWaiting = false;

		SetColliders(false);
		PlayCloseDoorSound();

		// Kills only this transform's tweens; the door tweens run on their own transforms.
		transform.DOKill();

		// Each door slides back to Z 0 over 0.5s, then snaps to X 0 in 0.1s. The left door's
		// completion hides the receiver, and the right door's plays the first departure sound.
		ambulanceDoorL.DOLocalMoveX(0f, 0.1f).SetDelay(0.5f);
		ambulanceDoorL.DOLocalMoveZ(0f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => DisableAmbulanceContent());

		ambulanceDoorR.DOLocalMoveX(0f, 0.1f).SetDelay(0.5f);
		ambulanceDoorR.DOLocalMoveZ(0f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => PlayAmbulanceGoingSound1());

		// Timeline: from 0 to 1s it backs to X 29.1; from 1 to 2.33s it moves to X 34.1 and Z
		// 10.15 and turns to yaw 0, then AmbulanceGo runs.
		transform.DOLocalMoveX(29.1f, 1f).SetEase(Ease.InBack);
		transform.DOLocalMoveX(34.1f, 1.33f).SetEase(Ease.OutQuad).SetDelay(1f);
		transform.DOLocalMoveZ(10.15f, 1.33f).SetEase(Ease.InQuad).SetDelay(1f);
		transform.DOLocalRotate(Vector3.zero, 1.33f).SetDelay(1f).OnComplete(() => AmbulanceGo());
	}


	private void AmbulanceGo()
	{
		PlayAmbulanceGoingSound2();
		lightsMaterial.SetFloat("_ScrollXSpeed", -50f);

		transform.DOLocalMoveZ(-10f, 0.9f).SetEase(Ease.InBack).OnComplete(() => PlayAmbulanceSirenGoingSound());

		// Counted from the start of the 0.9s exit, so the next call begins about 4.1s after the
		// ambulance leaves. This delayed call is not a transform tween, so DOKill does not cancel
		// it.
		DOVirtual.DelayedCall(5f, () => CallAmbulance());
	}


	/// <summary>
	/// GetComponentsInChildren skips inactive objects by default, so each call needs the receivers
	/// active, which the order of calls here keeps.
	/// </summary>
	private void SetColliders(bool colliderState)
	{
		var stretcherColliders = stretcherStorage.GetComponentsInChildren<Collider>();
		foreach (var collider in stretcherColliders) collider.enabled = colliderState;

		var wheelchairColliders = wheelchairStorage.GetComponentsInChildren<Collider>();
		foreach (var collider in wheelchairColliders) collider.enabled = colliderState;

		var receiverColliders = characterReceiver.GetComponentsInChildren<Collider>();
		foreach (var collider in receiverColliders) collider.enabled = colliderState;
	}


	private void AmbulanceArriving()
	{
		lightsMaterial.SetFloat("_ScrollXSpeed", 0);

		PlayOpenDoorSound();
		EnableAmbulanceContent();

		// Doors step out 0.2 on X, then slide to Z -1.2 and 1.4 over 0.7s; both finish at 0.9s,
		// and the right door's completion ends the arrival.
		ambulanceDoorL.DOLocalMoveX(0.2f, 0.2f).SetEase(Ease.OutQuad);
		ambulanceDoorL.DOLocalMoveZ(-1.2f, 0.7f).SetDelay(0.2f);

		ambulanceDoorR.DOLocalMoveX(0.2f, 0.2f).SetEase(Ease.OutQuad);
		ambulanceDoorR.DOLocalMoveZ(1.4f, 0.7f).SetDelay(0.2f).OnComplete(() => AmbulanceFinishedArriving());
	}


	private void AmbulanceFinishedArriving()
	{
		isWaiting = true;
		SetColliders(true);
	}


	private void PlayOpenDoorSound()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceOpenDoor);
		}
	}

	private void PlayCloseDoorSound()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceCloseDoor);
		}
	}

	private void PlayAmbulanceComingSound()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceComing);
		}
	}

	private void PlayAmbulanceSirenComingSound()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceSirenComing);
		}
	}

	private void PlayAmbulanceGoingSound1()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceGoing1);
		}
	}

	private void PlayAmbulanceGoingSound2()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceGoing2);
		}
	}

	private void PlayAmbulanceSirenGoingSound()
	{
		if (gameObject.activeInHierarchy && isGameStarted)
		{
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.ambulanceSirenGoing);
		}
	}


	private void EnableAmbulanceContent()
	{
		characterReceiver.SetActive(true);

		var character = characterReceiver.GetComponent<CharacterCaptor>().characterCaptured;
		// Captures again the character the captor still holds, once the receiver is active; when
		// none is held, nothing happens.
		if (character != null) characterReceiver.GetComponent<CharacterCaptor>().CaptureCharacter(character, false);
	}

	private void DisableAmbulanceContent()
	{
		characterReceiver.SetActive(false);
	}


	private void OnGameStateChanged()
	{
		var gameState = Singleton<GameManager>.instance.gameState;

		// Only the switch into Playing matters; later state changes leave isGameStarted set.
		if (gameState == GameState.Playing)
		{
			isGameStarted = true;
		}
		else return;
	}


	private void Start()
	{
		// Skips the drive-in, so the ambulance starts parked with its doors opening.
		AmbulanceArriving();

		Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
	}

	private void OnDestroy()
	{
		// Guards teardown when the manager is destroyed before this object.
		if (Singleton<GameManager>.instance != null)
		{
			Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
		}
	}
}
