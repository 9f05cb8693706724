/*
 * Swings an operating lamp each time the player taps it, between a working pose with its light on
 * and a raised pose with the light off. isLampFolded holds the current pose and is flipped before
 * the tweens start, so its Inspector value decides what the first tap does.
 */
using UnityEngine;
using PlayToddlersKit;
using UnityEngine.EventSystems;
using DG.Tweening;

public class OperatingLampReaction : MonoBehaviour, IFeedbackAction {
	public Transform operatingLampArm1;
	public Transform operatingLampArm2;
	public Transform operatingLamp;
	public GameObject operatingLampLight;
	public int side = 0;
	public bool isLampFolded = false;
	
	// FEEDBACK ACTION

	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData) {
		isLampFolded = !isLampFolded;
		// Side 0 tilts the lamp one way; any other side value uses mirrored angles, with the Y and
		// Z signs swapped.
		if(side == 0) {
			if(isLampFolded) {
				operatingLampLight.SetActive(true);
				operatingLampArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(20f, -5f, 15f)), 0.5f).SetEase(Ease.OutBack);
				operatingLampArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-80f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLamp.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0f, -20f, 0f)), 0.5f);
			}
			else {
				// The raised pose is the same for both sides.
				operatingLampLight.SetActive(false);
				operatingLampArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(70f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLampArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-130f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLamp.DOLocalRotateQuaternion(Quaternion.Euler(Vector3.zero), 0.5f).SetEase(Ease.OutBack);
			}
		}
		else {
			if(isLampFolded) {
				operatingLampLight.SetActive(true);
				operatingLampArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(20f, 5f, -15f)), 0.5f).SetEase(Ease.OutBack);
				operatingLampArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-80f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLamp.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0f, 20f, 0f)), 0.5f);
			}
			else {
				operatingLampLight.SetActive(false);
				operatingLampArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(70f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLampArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-130f, 0f, 0f)), 0.5f).SetEase(Ease.OutBack);
				operatingLamp.DOLocalRotateQuaternion(Quaternion.Euler(Vector3.zero), 0.5f).SetEase(Ease.OutBack);
			}
		}
	}	
}
