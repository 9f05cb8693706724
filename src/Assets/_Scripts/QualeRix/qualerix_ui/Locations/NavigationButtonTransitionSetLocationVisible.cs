/*
 * Makes every listed location visible when this step starts; each location's own guard ignores
 * ones that are already visible.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionSetLocationVisible : NavigationButtonTransition {
 public LocationNavigationController[] locations;
 
 public override void PlayTransition(TweenCallback onCompleteTransition) {
  for (int i = 0; i < locations.Length; i++) {
	locations[i].SetLocationVisible();
  }
 }
}
