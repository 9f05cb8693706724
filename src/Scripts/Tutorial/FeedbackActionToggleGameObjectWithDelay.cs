/*
 * Tap feedback that flips a flag at once but applies it to target only after delayToEnable or
 * delayToDisable. SetTargetActive reads the flag when the delay ends, so after rapid taps each
 * pending call applies the latest state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionToggleGameObjectWithDelay : MonoBehaviour, IFeedbackAction {

	public GameObject target;
	public bool activeOnStart;
	private bool isGameObjectActive;

	public float delayToEnable;
	public float delayToDisable;

	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleGameObject ();
    }

	private void ToggleGameObject () {

		isGameObjectActive = !isGameObjectActive;
		if (isGameObjectActive) {
			DOVirtual.DelayedCall (delayToEnable, SetTargetActive);
		} else {
			DOVirtual.DelayedCall (delayToDisable, SetTargetActive);
		}

	}

	private void SetTargetActive () {
		target.SetActive (isGameObjectActive);
	}

	void Start() {

		isGameObjectActive = !activeOnStart;
		ToggleGameObject ();

	}

}
