/*
 * Shows an ultrasound result when a transducer is dragged over this receiver. The screen switches
 * to a pregnant, normal or empty view for the character held by characterCaptor, then goes back to
 * the empty view after one second or when the drag leaves. isTrasducerRunning blocks a new scan
 * while one is showing, and delayedCallTween holds the pending reset so drag exit and OnDestroy
 * can cancel it.
 */
using UnityEngine;
using PlayToddlersKit;
using DG.Tweening;
using UnityEngine.UI;

public class UltrasoundReceiver : ReceiverReaction {
	public CharacterCaptor characterCaptor;
	public GameObject pregnantCharacterScreen;
	public GameObject normalCharacterScreen;
	public GameObject noCharacterScreen;
	public ParticleSystem screenParticles;
	public ParticleSystem transducerParticles;
	private Tween delayedCallTween;
	private bool isTrasducerRunning = false;

	public override bool CheckReactionConditions(Interactable interactable) {
		if (interactable.interactableType == InteractableType.UltrasoundTransducer) {
			return true;
		}
		return false;
	}
	public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false) {
		// Returns true only when a new scan starts; further drag-over calls during the one-second
		// scan are ignored.
		if (interactable == interactableToReact) {
			if (!isTrasducerRunning) {
				RunTrasducerScan();
				return true;
			}
		}
		return false;
	}
	public override void OnDragExit(Interactable interactable) {
		if (interactable == interactableToReact) {
			if (isTrasducerRunning) {
				if(delayedCallTween != null) {
					delayedCallTween.Kill();
				}
				noCharacterScreen.SetActive(true);
				normalCharacterScreen.SetActive(false);
				pregnantCharacterScreen.SetActive(false);
			}
		}
		// Cleared on every exit, even for other interactables, so a later drag-over can start a
		// new scan.
		isTrasducerRunning = false;
	}
	public void TurnOnScreen() {
		screenParticles.Play();
		transducerParticles.Play();
		noCharacterScreen.SetActive(true);
		normalCharacterScreen.SetActive(false);
		pregnantCharacterScreen.SetActive(false);
	}
	public void TurnOffScreen() {
		screenParticles.Stop();
		transducerParticles.Stop();
		noCharacterScreen.SetActive(false);
		normalCharacterScreen.SetActive(false);
		pregnantCharacterScreen.SetActive(false);
	}

	private void RunTrasducerScan() {
		isTrasducerRunning = true;
		if (characterCaptor.characterCaptured != null) {
			// Pregnant means an adult female whose outfit may not be changed; any other captured
			// character gets the normal screen.
			bool isPregnant = characterCaptor.characterCaptured.character.characterGender == CharacterGender.Female && characterCaptor.characterCaptured.character.characterAge == CharacterAge.Adult && !characterCaptor.characterCaptured.character.outfit.isAllowedToChangeOutfit;
			if (isPregnant) {
				noCharacterScreen.SetActive(false);
				normalCharacterScreen.SetActive(false);
				pregnantCharacterScreen.SetActive(true);
			}
			else {
				noCharacterScreen.SetActive(false);
				normalCharacterScreen.SetActive(true);
				pregnantCharacterScreen.SetActive(false);
			}
		}
		else {
			noCharacterScreen.SetActive(true);
			normalCharacterScreen.SetActive(false);
			pregnantCharacterScreen.SetActive(false);
		}
		// After one second TrasducerScanEnd restores the empty screen and clears the running flag.
		delayedCallTween = DOVirtual.DelayedCall(1f, TrasducerScanEnd);
	}

	private void TrasducerScanEnd() {
		noCharacterScreen.SetActive(true);
		normalCharacterScreen.SetActive(false);
		pregnantCharacterScreen.SetActive(false);
		isTrasducerRunning = false;
	}

	private void OnDestroy() {
		if(delayedCallTween != null) {
			delayedCallTween.Kill();
		}
	}
}
