/*
 * Base for hooks that NavigationButton runs before its transitions; it caches the sibling
 * NavigationButton in Awake.
 */
using UnityEngine;

public class NavigationButtonPreTransition : MonoBehaviour {
 protected NavigationButton navigationButton;

 public virtual void BeforeTransitionStarts() {
	
 }

 void Awake() {
  navigationButton = GetComponent<NavigationButton>();
 }
}
