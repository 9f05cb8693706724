/*
 * Applies the captor lock pairing to storage events instead. Storing adds a lock when
 * addLockOnStored is set and releasing removes it; otherwise the roles swap. isStart does not
 * change the result.
 */
using UnityEngine;

public class AddLogicLockerOnStorageEvent : MonoBehaviour, IStorageEvent {
 public LogicLockerCollider logicLockerCollider;

 public bool addLockOnStored;
 public bool addLockOnAwake = true;

 void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart) {
  if (addLockOnStored) {
   logicLockerCollider.AddLock();
  } else {
   logicLockerCollider.RemoveLock();
  }
 }

 void IStorageEvent.OnReleasedInteractable(Interactable interactable) {
  if (addLockOnStored) {
   logicLockerCollider.RemoveLock();
  } else {
   logicLockerCollider.AddLock();
  }
 }

 void Awake() {
  if (addLockOnAwake) {
   logicLockerCollider.AddLock();
  }
 }
}
