/*
 * Drives a LogicLockerCollider's lock count from character captor events. With addLockOnCapture
 * set, a capture adds a lock and a release removes one; otherwise the two roles swap.
 */
using UnityEngine;

public class AddLogicLockerOnCharacterCaptorEvent : MonoBehaviour, ICharacterCaptorEvents {
 public LogicLockerCollider logicLockerCollider;

 public bool addLockOnCapture;
 public bool addLockOnAwake = true;

 void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound) {
  if (addLockOnCapture) {
   logicLockerCollider.AddLock();
  } else {
   logicLockerCollider.RemoveLock();
  }
 }

 void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound) {
  if (addLockOnCapture) {
   logicLockerCollider.RemoveLock();
  } else {
   logicLockerCollider.AddLock();
  }
 }

 void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable) {
  
 }

 void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable) {
  
 }

 /// <summary>
 /// Starts with one lock so the collider is disabled before any capture. With addLockOnCapture
 /// false, the first capture then removes that lock again.
 /// </summary>
 void Awake() {
  if (addLockOnAwake) {
   logicLockerCollider.AddLock();
  }
 }
}
