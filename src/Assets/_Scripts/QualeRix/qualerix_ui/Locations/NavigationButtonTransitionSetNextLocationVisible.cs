/*
 * Asks the scene navigation controller to make its next location visible when this step starts.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionSetNextLocationVisible : NavigationButtonTransition {
 public override void PlayTransition(TweenCallback onCompleteTransition) {
  CalviLioKit.Singleton<SceneNavigationController>.instance.SetNextLocationVisible();
 }
}
