/*
 * Each feedback action alternately adds and removes one lock on the collider, so two presses
 * return the count to its earlier value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FeedbackActionToggleLogicLocker : MonoBehaviour, IFeedbackAction {
 public LogicLockerCollider logicLockerCollider;

 public bool lockedOnStart;

 private bool lockToggleState;

 void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData) {
  lockToggleState = !lockToggleState;

  if (lockToggleState) {
   logicLockerCollider.AddLock();
  } else {
   logicLockerCollider.RemoveLock();
  }
 }

 void Start() {
  if (lockedOnStart) {
   logicLockerCollider.AddLock();
   // Keeps the toggle in step with the start lock, so the first press removes that lock.
   lockToggleState = true;
  }
 }
}
