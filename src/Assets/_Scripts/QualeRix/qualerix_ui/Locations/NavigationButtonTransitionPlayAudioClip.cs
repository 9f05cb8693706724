/*
 * Plays clip through the game manager's sound kit as soon as this chain step starts.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionPlayAudioClip : NavigationButtonTransition {
 public AudioClip clip;

 public override void PlayTransition(TweenCallback onCompleteTransition) {
  CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(clip);
 }
}
