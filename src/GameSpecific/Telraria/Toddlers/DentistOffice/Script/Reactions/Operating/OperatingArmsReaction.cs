/*
 * Animates two arm rigs over the stretcher, one with tweezers and one with a laser. They unfold
 * into a repeating 2.67-second work cycle while a character lies there and fold back when the
 * character leaves or a tap pauses them. The stretcher captor calls CharacterIsOnStretcher and
 * CharacterLeftStretcher, and taps arrive through PlayFeedbackAction. Each cycle cancels all
 * tweens on the eight transforms, builds a fresh timeline, alternates between two sounds once the
 * game is playing, and schedules itself again through loopTween.
 */
using UnityEngine;
using PlayToddlersKit;
using UnityEngine.EventSystems;
using DG.Tweening;

public class OperatingArmsReaction : MonoBehaviour, IFeedbackAction {
	public Transform OperatingTweezersArm1;
	public Transform OperatingTweezersArm2;
	public Transform OperatingTweezersArm3;
	public Transform OperatingTweezers1;
	public Transform OperatingTweezers2;
	public Transform operatingLaserArm1;
	public Transform operatingLaserArm2;
	public Transform operatingLaserArm3;
	public ParticleSystem operatingParticles;
	public bool activeOnStart = false;

	/// <summary>
	/// Pending delayed call that restarts AnimateArms; killing it is what ends the cycle.
	/// </summary>
	private Tween loopTween;
	private bool isAnimatingActive = false;
	private bool isCharacterOnStretcher = false;
	/// <summary>
	/// Set once the game state becomes Playing and not cleared here; cycles stay silent before
	/// that.
	/// </summary>
	private bool isGameStarted = false;
	/// <summary>
	/// Alternates between 0 and 1 to choose which of the two tech sounds the next cycle plays.
	/// </summary>
	private int numSound = 0;

//FEEDBACK ACTION

	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData) {
		// Taps are ignored while no character is on the stretcher; otherwise each tap flips
		// between unfolded and folded.
		if (isCharacterOnStretcher) {
			isAnimatingActive = !isAnimatingActive;
			if (isAnimatingActive) {
				Unfold();
			}
			else {
				Fold();
			}
		}
	}

//PUBLIC METHODS

	public void CharacterIsOnStretcher() {
		isCharacterOnStretcher = true;
		// Marked active so that the next tap folds the arms.
		isAnimatingActive = true;
		Unfold();
	}

	public void CharacterLeftStretcher() {
		isCharacterOnStretcher = false;
		isAnimatingActive = false;
		Fold();
	}

	public void Fold() {
		// Stops the cycle first so that no pending AnimateArms call unfolds the arms again after
		// folding.
		CancelTweener();
		operatingParticles.Stop();

		// The first arms wait 0.17 seconds, the time the tweezers take to retract, before they
		// rise and straighten.
		OperatingTweezersArm1.DOLocalMoveY(0f, 0.3f).SetDelay(0.17f);
		OperatingTweezersArm1.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.17f);
		OperatingTweezersArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(160f, 0f, 0f)), 0.5f);
		OperatingTweezersArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-160f, 0f, 0f)), 0.5f);
		OperatingTweezers1.DOLocalMoveZ(0f, 0.17f);
		OperatingTweezers2.DOLocalMoveZ(0f, 0.17f);
		operatingLaserArm1.DOLocalMoveY(0f, 0.3f).SetDelay(0.17f);
		operatingLaserArm1.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.17f);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(160f, 0f, 0f)), 0.5f);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-160f, 0f, 0f)), 0.5f);
	}

	public void Unfold() {
		// AnimateArms must run first, because its CancelTweener would kill the downward moves if
		// they were started before it; later cycles do not repeat these moves.
		AnimateArms();
		OperatingTweezersArm1.DOLocalMoveY(-0.83f, 0.5f);
		operatingLaserArm1.DOLocalMoveY(-0.83f, 0.5f);
	}

//PRIVATE METHODS

	private void AnimateArms() {
		// Killing every tween first keeps the new timeline from fighting leftovers of the previous
		// cycle or of a fold.
		CancelTweener();
		operatingParticles.Play();
		OperatingTweezersArm1.DOLocalRotate(new Vector3(0f, -60f, 0f), 0.5f);
		OperatingTweezersArm1.DOLocalRotate(new Vector3(0f, -55f, 0f), 0.17f).SetDelay(1f);
		OperatingTweezersArm1.DOLocalRotate(new Vector3(0f, -90f, 0f), 0.33f).SetDelay(1.83f);
		OperatingTweezersArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-20f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack).SetDelay(0.17f);
		OperatingTweezersArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(5f, 0f, 0f)), 0.33f).SetEase(Ease.OutBack).SetDelay(1f);
		OperatingTweezersArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(50f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack).SetDelay(1.83f);
		OperatingTweezersArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(75f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack).SetDelay(0.17f);
		OperatingTweezersArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(35f, 0f, 0f)), 0.33f).SetEase(Ease.OutBack).SetDelay(1f);
		OperatingTweezersArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-50f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack).SetDelay(1.83f);
		OperatingTweezers1.DOLocalMoveZ(0f, 0.17f);
		OperatingTweezers1.DOLocalMoveZ(0.08f, 0.17f).SetDelay(0.5f);
		OperatingTweezers1.DOLocalMoveZ(0f, 0.17f).SetDelay(1f);
		OperatingTweezers1.DOLocalMoveZ(0.08f, 0.17f).SetDelay(1.17f);
		OperatingTweezers1.DOLocalMoveZ(0f, 0.17f).SetDelay(1.83f);
		OperatingTweezers1.DOLocalMoveZ(0.08f, 0.17f).SetDelay(2.17f);
		OperatingTweezers2.DOLocalMoveZ(0f, 0.17f);
		OperatingTweezers2.DOLocalMoveZ(-0.08f, 0.17f).SetDelay(0.5f);
		OperatingTweezers2.DOLocalMoveZ(0f, 0.17f).SetDelay(1f);
		OperatingTweezers2.DOLocalMoveZ(-0.08f, 0.17f).SetDelay(1.17f);
		OperatingTweezers2.DOLocalMoveZ(0f, 0.17f).SetDelay(1.83f);
		OperatingTweezers2.DOLocalMoveZ(-0.08f, 0.17f).SetDelay(2.17f);
		operatingLaserArm1.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.5f);
		operatingLaserArm1.DOLocalRotate(new Vector3(0f, 45f, 0f), 0.17f).SetDelay(1f);
		operatingLaserArm1.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.17f).SetDelay(1.83f);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(75f, 0f, 0f)), 0.33f).SetDelay(0.17f);
		// SetLoops(2) plays this short nudge twice, 0.14 seconds in total.
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(70f, 0f, 0f)), 0.07f).SetDelay(0.67f).SetLoops(2);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(75f, 0f, 0f)), 0.1f).SetDelay(1f);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(70f, 0f, 0f)), 0.07f).SetDelay(1.33f).SetLoops(2);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-30f, 0f, 0f)), 0.1f).SetDelay(1.83f);
		operatingLaserArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-25f, 0f, 0f)), 0.07f).SetDelay(2.33f).SetLoops(2);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-85f, 0f, 0f)), 0.33f).SetDelay(0.17f);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-80f, 0f, 0f)), 0.07f).SetDelay(0.67f).SetLoops(2);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-85f, 0f, 0f)), 0.1f).SetDelay(1f);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-80f, 0f, 0f)), 0.07f).SetDelay(1.33f).SetLoops(2);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(70f, 0f, 0f)), 0.1f).SetDelay(1.83f);
		operatingLaserArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(65f, 0f, 0f)), 0.07f).SetDelay(2.33f).SetLoops(2);
		// The counter advances only when a sound plays, so cycles that run while inactive or
		// before the game starts keep the same next sound.
		if(numSound == 0 && gameObject.activeInHierarchy && isGameStarted) {
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.subtleTech1);
			numSound = 1;
		}
		else if(numSound == 1 && gameObject.activeInHierarchy && isGameStarted) {
			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.subtleTech2);
			numSound = 0;
		}
		// The last tweens start at 2.33 seconds and loop twice for 0.07 seconds, so they end at
		// 2.47 and each cycle finishes before the next one restarts at 2.67.
		loopTween = DOVirtual.DelayedCall(2.67f, AnimateArms);
	}

	private void CancelTweener() {
		if(loopTween != null) {
			loopTween.Kill();
		}
		OperatingTweezersArm1.DOKill();
		OperatingTweezersArm2.DOKill();
		OperatingTweezersArm3.DOKill();
		OperatingTweezers1.DOKill();
		OperatingTweezers2.DOKill();
		operatingLaserArm1.DOKill();
		operatingLaserArm2.DOKill();
		operatingLaserArm3.DOKill();
	}

	//GAME STATE CHANGED

	private void OnGameStateChanged() {
		GameState gameState = Singleton<GameManager>.instance.gameState;
		if(gameState != GameState.Playing) {
			return;
		}
		isGameStarted = true;
	}

	// UNITY METHODS

	private void OnEnable() {
		// Keeps the particles off when the object is enabled without a character on the stretcher.
		if(isCharacterOnStretcher == false) {
			operatingParticles.Stop();
		}
	}

	private void Start () {
		Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
	}

	private void OnDestroy() {
		// Kills the pending loop so AnimateArms does not run on a destroyed object.
		CancelTweener();
		if (Singleton<GameManager>.instance != null) {
			Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
		}
	}
}
