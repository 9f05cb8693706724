/*
 * Couples the stretcher to the operating equipment. Capturing a character unfolds the arms,
 * switches on every machine and, two seconds later, cures the character's infection; releasing the
 * character folds the arms and switches everything off again. The respirator sound plays only
 * after the game has reached the Playing state and only when the caller asks for sound.
 * delayedCure holds the pending cure so that a release or a new capture can cancel it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using PlayToddlersKit;

public class OperatingStretcherCaptor : MonoBehaviour, ICharacterCaptorEvents {
	public OperatingStretcherMachineReaction[] operatingMachines;
	public OperatingArmsReaction operatingArms;
	public Transform virusReleasePosition;

	private CharacterProperty characterHealing;
	
	// I M P L E M E N T I N G  I N T E R F A C E

	private bool isGameStarted = false;
	private Tween delayedCure;

	void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound) {
		operatingArms.CharacterIsOnStretcher();
		for(int i = 0;i < operatingMachines.Length;i++) {
			operatingMachines[i].CharacterIsOnStretcher();
		}

		if(isGameStarted) {
			if(playSound) Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.respirator);
		}

		// Restarting the timer means only the latest capture is cured, two seconds after it
		// arrived.
		characterHealing = interactable.character;
		if(delayedCure != null) {
			delayedCure.Kill();
		}
		delayedCure = DOVirtual.DelayedCall(2f, CureCharacter);
	}

	void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound) {
		operatingArms.CharacterLeftStretcher();
		for(int i = 0;i < operatingMachines.Length;i++) {
			operatingMachines[i].CharacterLeftStretcher();
		}
		if(delayedCure != null) {
			delayedCure.Kill();
		}
		characterHealing = null;
	}

	void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable) {}

	void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable) {}

	private void CureCharacter() {
		// Nothing happens unless the character has a disease that is currently infected; the virus
		// appears at the world position of virusReleasePosition.
		if(characterHealing != null) {
			if(characterHealing.disease != null) {
				if(characterHealing.disease.isInfected) {
					characterHealing.disease.CureInfectionAndReleaseVirusAtPosition(virusReleasePosition.position);
				}
			}
		}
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

	private void Start () {
		Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
	}

	private void OnDestroy() {
		if (Singleton<GameManager>.instance != null) {
			Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
		}
	}
}
