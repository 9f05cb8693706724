/*
 * After disposal, hands this GameObject's Interactable to the configured pool.
 */
using UnityEngine;

public class AddToPoolOnDisposeEvent : MonoBehaviour, IDisposableEvent {

    public InteractablesPool pool;

    void IDisposableEvent.OnDisposeStart() { }

    void IDisposableEvent.OnDisposeEnd() {
        pool.AddToPool(this.GetComponent<Interactable>());
    }
}
