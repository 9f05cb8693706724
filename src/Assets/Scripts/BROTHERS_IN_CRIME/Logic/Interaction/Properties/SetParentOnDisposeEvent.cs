/*
 * When disposal finishes, moves this object under the configured parent, at its local origin.
 */
using UnityEngine;

public class SetParentOnDisposeEvent : MonoBehaviour, IDisposableEvent {

    public Transform parent;

    void IDisposableEvent.OnDisposeStart() { }

    void IDisposableEvent.OnDisposeEnd() {
        transform.SetParent(parent);
        transform.localPosition = Vector3.zero;
    }
}
