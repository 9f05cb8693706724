/*
 * Drives a character's look and sound from one public state value: SetState resets every pose
 * trigger, stops the previous voice and pose loop, then sets the body trigger, mouth and eyes for
 * the new state and restarts the blink loop. Idle, Seated and the two Happy states start a
 * coroutine that fires idle poses every 9 to 12 seconds. Eating and ChangingClothes play timed
 * reactions on top of the current body state; eating ends by calling SetState with the stored
 * state, returning the character to its pose. The eye and mouth methods are public so that
 * animator state behaviours and the disease component can swap sick, smile or surprise sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

/// <summary>
/// Only Idle, Seated, SeatedHappy, LyingDown and LyingDownHappy are ever stored in characterState
/// by SetState; the others act on the current body state and leave it as it was.
/// </summary>
public enum CharacterState {
	// --- Body Types
	Idle,
	Seated,
	ChangingClothes,
	InSelectionBar,
	// --- Facial Expressons
	SeatedHappy,
	LyingDownHappy,
	// --- Mouth or Facial Actions
	OpeningMouth,
	LyingDown,
	Eating,
	Drinking
}

public class CharacterStateController : MonoBehaviour {
	/// <summary>
	/// Mirrors the last value passed to SetMouthVisible, so other components can reapply the mouth
	/// after the infection state changes.
	/// </summary>
	[HideInInspector]
	public bool isOpeningMouth;

	/// <summary>
	/// Keeps the last body state, which ShowEatingAnimation and ShowDressingAnimation read to
	/// decide what to play and what to return to.
	/// </summary>
	public CharacterState characterState { get; private set; }

	private CharacterProperty character;
	private CharacterVoices characterVoices;
	private Animator characterAnimator;
	private Tweener blinkTweener;
	/// <summary>
	/// Holds the running pose loop so that the next SetState can stop it before starting another.
	/// </summary>
	private IEnumerator randomPoseCoroutine;
	private AudioSource characterAudioSource;

	// --- Animator Hash
	private int positionStandHash;
	private int positionSitHash;
	private int positionRockingHash;
	private int positionSleepingHash;

	private int randomPose1Hash;
	private int randomPose2Hash;
	private int randomPose3Hash;
	private int randomPose4Hash;
	private int randomPoseShrug;
	private int clapHash;

	private int randomLike1Hash;
	private int randomLike2Hash;
	private int randomLike3Hash;
	private int dressUpHash;

	private int lookLeftHash;
	private int lookRightHash;

	private int animalEatingHash;
	private int animalStopEatingHash;

	/// <summary>
	/// The early return matters because StartCoroutine cannot run on an inactive object. Triggers
	/// are cleared first so that a pose queued under the old state does not fire after the switch.
	/// The look bools and the animal eating triggers are not reset here.
	/// </summary>
	public void SetState(CharacterState newState) {
		// Stop if not enabled
		if (!gameObject.activeInHierarchy)
			return;

		// Cuts off the voice started by the previous state (open mouth, drinking or eating) so
		// sounds do not overlap.
		if (characterAudioSource != null)
			characterAudioSource.Stop();
		if (randomPoseCoroutine != null)
			StopCoroutine(randomPoseCoroutine);

		// Resets all state booleans
		characterAnimator.ResetTrigger(positionStandHash);
		characterAnimator.ResetTrigger(positionSitHash);
		characterAnimator.ResetTrigger(positionRockingHash);
		characterAnimator.ResetTrigger(positionSleepingHash);
		characterAnimator.ResetTrigger(randomPose1Hash);
		characterAnimator.ResetTrigger(randomPose2Hash);
		characterAnimator.ResetTrigger(randomPose3Hash);
		characterAnimator.ResetTrigger(randomPose4Hash);
		characterAnimator.ResetTrigger(randomPoseShrug);
		characterAnimator.ResetTrigger(clapHash);
		characterAnimator.ResetTrigger(randomLike1Hash);
		characterAnimator.ResetTrigger(randomLike2Hash);
		characterAnimator.ResetTrigger(randomLike3Hash);
		characterAnimator.ResetTrigger(dressUpHash);

		switch (newState) {
			case CharacterState.Idle:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionStandHash);
				randomPoseCoroutine = ShowRandomPose();
				StartCoroutine(randomPoseCoroutine);
				characterState = newState;
				break;
			case CharacterState.Seated:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionSitHash);
				randomPoseCoroutine = ShowRandomPose();
				StartCoroutine(randomPoseCoroutine);
				characterState = newState;
				break;
			case CharacterState.SeatedHappy:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionSitHash);
				randomPoseCoroutine = ShowRandomPose();
				StartCoroutine(randomPoseCoroutine);
				characterState = newState;

				ShowEyesSmile();
				break;
			// Does not set a body trigger or characterState, so the dressing reaction below
			// branches on whatever body state was stored before.
			case CharacterState.ChangingClothes:
				SetMouthVisible(false);
				randomPoseCoroutine = ShowRandomPose();
				StartCoroutine(randomPoseCoroutine);

				// Set all emotions if not on initial screen to show
				if (Time.timeSinceLevelLoad > 2f) {
					ShowDressingAnimation();
				}
				break;
			case CharacterState.InSelectionBar:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionStandHash);
				break;
			case CharacterState.OpeningMouth:
				SetMouthVisible(true);
				// Keeps the returned source so the next SetState can stop this voice.
				characterAudioSource = characterVoices.PlayOpenMouthVoice();
				break;
			case CharacterState.Eating:
				// Eating starts a sequence that calls SetState with the stored state once it
				// finishes, which also stops the eating sound.
				ShowEatingAnimation();

				break;
			case CharacterState.Drinking:
				SetMouthVisible(true);
				characterAudioSource = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.characterDrinking, SoundKitChannel.SFX_CHANNEL);
				break;
			case CharacterState.LyingDown:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionSleepingHash);
				characterState = newState;
				break;
			case CharacterState.LyingDownHappy:
				SetMouthVisible(false);
				characterAnimator.SetTrigger(positionSleepingHash);
				characterState = newState;

				ShowEyesSmile();
				break;
		}

		// Kill blink tweener
		if (blinkTweener != null) {
			blinkTweener.Kill();
			character.containerEyesNormal.localScale = Vector3.one;
		}

		// Start blinking tweener
		Blink();
	}

	/// <summary>
	/// Returns true only when the requested state is Eating and the character is currently Idle or
	/// Seated; every other request returns false.
	/// </summary>
	public bool CheckIfStandOrSit(CharacterState newState) {
		switch (newState)
		{
			case CharacterState.Eating:
				return (characterState == CharacterState.Idle || characterState == CharacterState.Seated) ? true : false;
			
			default:
				break;
		}

		return false;
	}

	/// <summary>
	/// The mapping is mirrored: a LeftArm part sets LookRight and a RightArm part sets LookLeft.
	/// Any other body part leaves both bools unchanged.
	/// </summary>
	public void LookAtHand(CharacterBodyPart bodyPart) {
		if (bodyPart == CharacterBodyPart.LeftArm) {
			characterAnimator.SetBool(lookLeftHash, false);
			characterAnimator.SetBool(lookRightHash, true);
		}
		else if (bodyPart == CharacterBodyPart.RightArm) {
			characterAnimator.SetBool(lookLeftHash, true);
			characterAnimator.SetBool(lookRightHash, false);
		}
	}

	public void StopLookingHand() {
		characterAnimator.SetBool(lookLeftHash, false);
		characterAnimator.SetBool(lookRightHash, false);
	}

	/// <summary>
	/// When infected, the sick eyes replace the normal ones if a sick container exists; otherwise
	/// the normal eyes are shown as a fallback.
	/// </summary>
	public void ShowEyesNormal() {
		if (character.disease != null && character.disease.isInfected) {
			// Show Disease Eyes
			character.containerEyesSmile.gameObject.SetActive(false);
			character.containerEyesSuprise.gameObject.SetActive(false);

			// Show sick eyes
			if (character.containerEyesSick != null) {
				character.containerEyesNormal.gameObject.SetActive(false);
				character.containerEyesSick.gameObject.SetActive(true);
			} else {
				character.containerEyesNormal.gameObject.SetActive(true);
			}
		}
		else {
			// Show Regular Eyes
			character.containerEyesNormal.gameObject.SetActive(true);
			character.containerEyesSmile.gameObject.SetActive(false);
			character.containerEyesSuprise.gameObject.SetActive(false);

			// Hide sick eyes
			if (character.containerEyesSick != null) {
				character.containerEyesSick.gameObject.SetActive(false);
			}
		}
	}

	public void ShowEyesSmile() {
		character.containerEyesNormal.gameObject.SetActive(false);
		character.containerEyesSuprise.gameObject.SetActive(false);
		character.containerEyesSmile.gameObject.SetActive(true);

		// Hide sick eyes
		if (character.containerEyesSick != null) {
			character.containerEyesSick.gameObject.SetActive(false);
		}
	}

	public void ShowEyesSurprise() {
		character.containerEyesNormal.gameObject.SetActive(false);
		character.containerEyesSmile.gameObject.SetActive(false);
		character.containerEyesSuprise.gameObject.SetActive(true);

		// Hide sick eyes
		if (character.containerEyesSick != null) {
			character.containerEyesSick.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The sick mouth is shown only when the regular mouth is hidden and the character is infected;
	/// an open mouth always hides it. Missing containers are skipped.
	/// </summary>
	public void SetMouthVisible(bool isMouthVisible) {
		if (character.containerMouth != null) {
			character.containerMouth.gameObject.SetActive(isMouthVisible);
		}

		if (isMouthVisible) {
			// Hide sick Mouth
			if (character.containerMouthSick != null) {
				character.containerMouthSick.gameObject.SetActive(false);
			}
		}
		else {
			if (character.containerMouthSick != null) {
				if (character.disease != null && character.disease.isInfected) {
					// Show Sick Mouth
					character.containerMouthSick.gameObject.SetActive(true);
				}
				else {
					// Hide sick Mouth
					character.containerMouthSick.gameObject.SetActive(false);
				}
			}
		}

		isOpeningMouth = isMouthVisible;
	}

	// --- Private functions
	private void Blink() {
		// Waits 2 to 4 seconds, then squashes the eyes to 0.05 height in 0.05 s and yoyos back, so
		// one blink takes 0.1 s. OnComplete chains the next blink with a fresh delay, so the loop
		// runs until SetState kills it.
		float randomDelay = UnityEngine.Random.Range(2f, 4f);

		blinkTweener = character.containerEyesNormal
		.DOScaleY(0.05f, 0.05f)
		.SetLoops(2, LoopType.Yoyo)
		.SetDelay(randomDelay)
		.OnComplete(Blink);
	}

	private void ShowEatingAnimation() {
		// Non-humanoids use animator triggers: eat, wait 5 s, stop eating, then return to the
		// stored state.
		if (character.characterAge == CharacterAge.NonHumanoid) {
			characterAnimator.ResetTrigger(animalStopEatingHash);
			characterAnimator.SetTrigger(animalEatingHash);
			
			Sequence mySequence = DOTween.Sequence();
			mySequence.AppendInterval(5f);
			mySequence.AppendCallback(() => {
				characterAnimator.SetTrigger(animalStopEatingHash);
			});
			mySequence.AppendCallback(() => {
				SetState(characterState);
			});
		} else {
			// Humanoids toggle the mouth four times open and closed, with 0.2 s between each step;
			// eight intervals give 1.6 s before the sequence restores the stored state.
			Sequence mySequence = DOTween.Sequence();
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(true);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(false);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(true);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(false);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(true);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(false);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(true);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				character.containerMouth.gameObject.SetActive(false);
			});
			mySequence.AppendInterval(0.2f);
			mySequence.AppendCallback(() => {
				SetState(characterState);
			});

			characterAudioSource = Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.characterEating, SoundKitChannel.VOICE_CHANNEL);
		}
	}

	private void ShowDressingAnimation() {
		// Integer Range excludes the upper bound, so the value is 0 to 4. When Idle with empty
		// hands, 0 and 1 and 2 each have a 1 in 5 chance and 3 or 4 fall to DressUp (2 in 5). When
		// Seated, values 0 and 1 clap (2 in 5). Any other state plays nothing.
		int random = Random.Range(0, 5);

		// Show somelove only when character is standing
		if (characterState == CharacterState.Idle) {
			if (GetIfHandsEmpty()) {
				if (random == 0) {
					// Show smile
					characterAnimator.SetTrigger(randomLike1Hash);
				} else if (random == 1) {
					// Show already smiling
					characterAnimator.SetTrigger(randomLike2Hash);
					ShowSomeLove();
				} else if (random == 2) {
					// Show already smiling
					characterAnimator.SetTrigger(randomLike3Hash);
					ShowSomeLove();
				} else {
					// Show dubious
					characterAnimator.SetTrigger(dressUpHash);
					// The call to the local PlayDubiousVoice is delayed by 0.5 s after the DressUp
					// trigger.
					DOVirtual.DelayedCall(0.5f, () => {
						PlayDubiousVoice();
					});
				}
			}
			else {
				// Show dubious
				characterAnimator.SetTrigger(dressUpHash);
				DOVirtual.DelayedCall(0.5f, () => {
					PlayDubiousVoice();
				});
			}
		} else if (characterState == CharacterState.Seated) {
			if (GetIfHandsEmpty()) {
				if (random < 2) {
					// Show clap
					characterAnimator.SetTrigger(clapHash);
				}
			}
		}
	}

	private void ShowSomeLove() {
		Singleton<EffectsController>.instance.ShowLoveParticles(character.containerHead.position);
	}

	private void PlayDubiousVoice() {
	}

	private IEnumerator ShowRandomPose() {
		while (true) {
			// Each cycle waits 9 to 12 seconds and then draws 0 to 9. Values 2, 3 and 4 always
			// trigger a pose, 1 and 5 only with empty hands, and 0 and 6 to 9 do nothing. The loop
			// runs until SetState stops it.
			yield return new WaitForSeconds(9f + Random.Range(0f, 3f));

			int randomNum = Random.Range(0, 10);

			if (randomNum == 1 && GetIfHandsEmpty()) {
				characterAnimator.SetTrigger(randomPose1Hash);
			} else if (randomNum == 2) {
				characterAnimator.SetTrigger(randomPose2Hash);
			} else if (randomNum == 3) {
				characterAnimator.SetTrigger(randomPose3Hash);
			} else if (randomNum == 4) {
				characterAnimator.SetTrigger(randomPose4Hash);
			} else if (randomNum == 5 && GetIfHandsEmpty()) {
				characterAnimator.SetTrigger(randomPoseShrug);
			}
		}
	}

	/// <summary>
	/// Returns true only when neither leftHandInteractable nor rightHandInteractable is set.
	/// </summary>
	private bool GetIfHandsEmpty() {
		if (character.leftHandInteractable || character.rightHandInteractable) {
			return false;
		}

		return true;
	}

	void Awake() {
		character = GetComponent<CharacterProperty>();
		characterVoices = GetComponent<CharacterVoices>();
		// The Animator sits on the interactable's view object, not on this object.
		characterAnimator = character.interactable.view.GetComponent<Animator>();

		// Setting animator hashes for lower point checks
		// Position Hashes
		positionStandHash = Animator.StringToHash("PositionStand");
		positionSitHash = Animator.StringToHash("PositionSit");
		positionRockingHash = Animator.StringToHash("PositionStand");
		positionSleepingHash = Animator.StringToHash("PositionSleeping");

		// Random Hashes
		randomPose1Hash = Animator.StringToHash("RandomPose1");
		randomPose2Hash = Animator.StringToHash("RandomPose2");
		randomPose3Hash = Animator.StringToHash("RandomPose3");
		randomPose4Hash = Animator.StringToHash("RandomPose4");
		randomPoseShrug = Animator.StringToHash("RandomPoseShrug");
		clapHash = Animator.StringToHash("Clap");

		// Emotion Hashes
		randomLike1Hash = Animator.StringToHash("RandomLike1");
		randomLike2Hash = Animator.StringToHash("RandomLike2");
		randomLike3Hash = Animator.StringToHash("RandomLike3");
		dressUpHash = Animator.StringToHash("DressUp");

		// Look Hashes
		lookLeftHash = Animator.StringToHash("LookLeft");
		lookRightHash = Animator.StringToHash("LookRight");

		// Eat Hashes
		animalEatingHash = Animator.StringToHash("AnimalEat");
		animalStopEatingHash = Animator.StringToHash("AnimalStopEating");

	    // Runs last because SetState needs the components and hashes above; it starts the first
	    // pose loop and blink chain.
	    SetState(CharacterState.Idle);
	}
}
