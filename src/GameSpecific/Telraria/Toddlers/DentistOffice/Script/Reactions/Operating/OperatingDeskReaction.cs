/*
 * Runs the operating desk only while this object is enabled. Enabling shows the desk screen and
 * starts an endless one-second yoyo that squashes the breather's Z scale to 0.3 and back;
 * disabling hides the screen, kills the loop and restores full scale.
 */
using UnityEngine;
using DG.Tweening;

public class OperatingDeskReaction : MonoBehaviour {
	public Transform operatingDeskBreather;
	public GameObject operatingDeskScreen;

	private bool isGameObjectActive = false;
	private Tween breatherTween;

	private void OnEnable() {
		isGameObjectActive = true;
		Animate();
	}
	
	private void OnDisable() {
		isGameObjectActive = false;
		Animate();
	}

//PRIVATE METHODS

	private void Animate() {
		operatingDeskScreen.SetActive(isGameObjectActive);
		if(isGameObjectActive) {
			operatingDeskBreather.localScale = Vector3.one;
			breatherTween = operatingDeskBreather.DOScale(new Vector3(1f, 1f, 0.3f), 1f).SetLoops(-1, LoopType.Yoyo);
		}
		else {
			CancelTweener();
			operatingDeskBreather.localScale = Vector3.one;
		}
	}

	private void CancelTweener() {
		if(breatherTween != null) {
			breatherTween.Kill();
		}
	}
}
