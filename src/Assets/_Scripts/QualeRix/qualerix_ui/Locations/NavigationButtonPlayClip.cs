/*
 * Plays audioClip through the game manager's sound kit delayToPlayClip seconds after this step
 * starts. Advancing the chain is left to the base class's delayed callback.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonPlayClip : NavigationButtonTransition {
 public AudioClip audioClip;

 public float delayToPlayClip;

 public override void PlayTransition(TweenCallback onCompleteTransition) {
  DOVirtual.DelayedCall(delayToPlayClip, PlayClip);
 }

 private void PlayClip() {
  CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(audioClip);
 }
}
