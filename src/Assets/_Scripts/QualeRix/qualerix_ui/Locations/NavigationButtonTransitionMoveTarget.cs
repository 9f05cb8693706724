/*
 * Snaps target to a start local position, then tweens it to the transition position after delay
 * seconds, over duration, with the chosen ease. Chain timing still comes from
 * delayForNextTransition.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionMoveTarget : NavigationButtonTransition {
 public Transform target;

 [Space(12)]
 [Header("Target Positions")]
 public Vector3 targetPositionOnStartTransition;
 public Vector3 targetPositionOnTransition;

 [Space(12)]
 [Header("Transition Properties")]
 public float delay;
 public float duration;
 public Ease easingMethod;

 private Vector3 targetPositionOnAwake;

 public override void PlayTransition(TweenCallback onCompleteTransition) {
  target.localPosition = targetPositionOnStartTransition;
  target.DOLocalMove(targetPositionOnTransition, duration).SetDelay(delay).SetEase(easingMethod);
 }

 private void OnDisable() {
 }

 void Awake() {
  targetPositionOnAwake = target.localPosition;
 }
}
