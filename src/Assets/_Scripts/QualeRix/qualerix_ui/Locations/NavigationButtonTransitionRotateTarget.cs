/*
 * Snaps target to a start rotation, then tweens its local Euler angles to the transition rotation
 * after delay seconds, over duration, with the chosen ease.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionRotateTarget : NavigationButtonTransition {
 public Transform target;

 [Space(12)]
 [Header("Target Rotations")]
 public Vector3 targetRotationOnStartTransition;
 public Vector3 targetRotationOnTransition;

 [Space(12)]
 [Header("Transition Properties")]
 public float delay;
 public float duration;
 public Ease easingMethod;

 private Vector3 targetRotationOnStart;

 public override void PlayTransition(TweenCallback onCompleteTransition) {
  target.localRotation = Quaternion.Euler(targetRotationOnStartTransition);
  target.DOLocalRotate(targetRotationOnTransition, duration).SetDelay(delay).SetEase(easingMethod);
 }

 /// <summary>
 /// Restores the rotation captured in Start, so the target is back at its original rotation the
 /// next time it is enabled.
 /// </summary>
 private void OnDisable() {
  target.localRotation = Quaternion.Euler(targetRotationOnStart);
 }

 void Start() {
  targetRotationOnStart = target.localRotation.eulerAngles;
 }
}
