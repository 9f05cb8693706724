/*
 * Shows a machine's display while a character lies on the stretcher. The stretcher captor switches
 * it on and off, and taps toggle it only while a character is present.
 */
using UnityEngine;
using PlayToddlersKit;
using UnityEngine.EventSystems;

public class OperatingStretcherMachineReaction : MonoBehaviour, IFeedbackAction {
	public GameObject machineView;

	private bool isCharacterOnStretcher = false;
	private bool isMachineOn = false;
	
	// FEEDBACK ACTION

	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData) {
		if(isCharacterOnStretcher) {
			isMachineOn = !isMachineOn;
			UpdateMachineView();
		}
	}

	// PUBLIC METHODS
	
	public void CharacterIsOnStretcher() {
		isCharacterOnStretcher = true;
		isMachineOn = true;
		UpdateMachineView();
	}

	public void CharacterLeftStretcher() {
		isCharacterOnStretcher = false;
		isMachineOn = false;
		UpdateMachineView();
	}

	// PRIVATE METHODS

	private void UpdateMachineView() {
		machineView.SetActive(isMachineOn);
	}
}
