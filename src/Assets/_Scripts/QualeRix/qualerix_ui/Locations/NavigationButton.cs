/*
 * Starts navigation to buttonLocation when clicked or called, unless the scene is already
 * navigating. Every NavigationButtonPreTransition on this object runs first. The
 * NavigationButtonTransition components then run as a chain in GetComponents order: each is
 * started with ContinueTransitionsChain as its completion callback. When the last one completes,
 * the scene controller is told the movement has ended.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class NavigationButton : MonoBehaviour, IPointerClickHandler {
 public LocationNavigationController buttonLocation;

 private NavigationButtonPreTransition[] buttonPreTransitions;
 private NavigationButtonTransition[] buttonTransitions;
 private int transitionNum;
	
 void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
  NavigationButtonTapped();
 }

 public void NavigationButtonTapped() {
  if (CalviLioKit.Singleton<SceneNavigationController>.instance.isNavigating) {
   return;
  }

  for (int i = 0; i < buttonPreTransitions.Length; i++) {
   buttonPreTransitions[i].BeforeTransitionStarts();
  }
  
  StartTransitionsChain();
 }

 public void InteractableOnNavigationButton() {
  if (CalviLioKit.Singleton<SceneNavigationController>.instance.isNavigating) {
   return;
  }
 }

 private void ContinueTransitionsChain() {
  if (transitionNum < buttonTransitions.Length) {
   // transitionNum is advanced after StartTransition returns. The shown transitions invoke the
   // callback through DOTween delayed calls, which run later and therefore see the incremented
   // index.
   buttonTransitions[transitionNum].StartTransition(ContinueTransitionsChain);
   transitionNum++;
  } else {
   CalviLioKit.Singleton<SceneNavigationController>.instance.NavigationMovementEnd();
  }
 }

 private void StartTransitionsChain() {
  // Sums every transition's delayForNextTransition; for example, 0.5 and 1 give 1.5 s, which is
  // passed to NavigationMovementStart.
  float completeTransitionDuration = 0;

  for (int i = 0; i < buttonTransitions.Length; i++) {
   completeTransitionDuration += buttonTransitions[i].delayForNextTransition;
  }

  CalviLioKit.Singleton<SceneNavigationController>.instance.NavigationMovementStart(buttonLocation, completeTransitionDuration);
  transitionNum = 0;
  ContinueTransitionsChain();
 }

 void Awake() {
  buttonPreTransitions = GetComponents<NavigationButtonPreTransition>();
  buttonTransitions = GetComponents<NavigationButtonTransition>();
 }
}
