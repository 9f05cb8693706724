/*
 * Counts independent locks: the collider stays disabled while the count is positive, and removals
 * past zero clamp the count back to zero.
 */
using UnityEngine;

public class LogicLockerCollider : MonoBehaviour {
 public int numLocks { get; private set; }

 public Collider targetCollider;

 public void AddLock() {
  numLocks++;

  if (numLocks > 0) {
   targetCollider.enabled = false;
  }
 }

 public void RemoveLock() {
  numLocks--;

  if (numLocks <= 0) {
   numLocks = 0;
   targetCollider.enabled = true;
  }
 }
}
