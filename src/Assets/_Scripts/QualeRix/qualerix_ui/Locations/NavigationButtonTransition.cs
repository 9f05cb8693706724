/*
 * Base chain step. StartTransition schedules the completion callback after delayForNextTransition
 * seconds and then plays the subclass effect, so the step's length comes from this field, not from
 * the effect itself.
 */
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class NavigationButtonTransition : MonoBehaviour {
 public float delayForNextTransition;
 protected NavigationButton navigationButton;
 protected Tween delayedCallTween;

 /// <summary>
 /// Subclasses call this when they invoke the completion callback themselves, so the chain does not
 /// advance twice.
 /// </summary>
 public void CancelNextTransition() {
  if (delayedCallTween != null) {
   delayedCallTween.Kill(false);
  }
 }

 public virtual void StartTransition(TweenCallback onCompleteTransition) {
  delayedCallTween = DOVirtual.DelayedCall(delayForNextTransition, onCompleteTransition);
  PlayTransition(onCompleteTransition);
 }

 public virtual void PlayTransition(TweenCallback onCompleteTransition) {

 }

 void Awake() {
  navigationButton = GetComponent<NavigationButton>();
 }
}
