/*
 * Takes an interactable out of play: Dispose notifies every IDisposableEvent on this GameObject,
 * marks the interactable busy, freezes its rigidbody, turns its surface collider into a trigger,
 * kills tweens on its root and view, then deactivates it. The isAllowedToDispose flag starts true
 * and is switched by AllowDispose and ForbidDispose.
 */
using UnityEngine;
using DG.Tweening;

public class DisposableProperty : InteractableProperty {

    public DisposableType disposableType;
    public bool isAllowedToDispose { get; private set; }

    private IDisposableEvent[] disposableEvents;

    public void AllowDispose() {
        isAllowedToDispose = true;
    }

    public void ForbidDispose() {
        isAllowedToDispose = false;
    }

    public void Dispose() {
        foreach (IDisposableEvent disposableEvent in disposableEvents) {
            disposableEvent.OnDisposeStart();
        }

        interactable.SetBusy(true);
        interactable.interactableRigidbody.isKinematic = true;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        interactable.surfaceCollider.isTrigger = true;

        DOTween.Kill(interactable.transform);
        DOTween.Kill(interactable.view.transform);

        interactable.gameObject.SetActive(false);

        // These handlers run after deactivation, so one can reactivate the object, as
        // RespawnAfterDisposed does.
        foreach (IDisposableEvent disposableEvent in disposableEvents) {
            disposableEvent.OnDisposeEnd();
        }
    }

    public override void Awake() {
        base.Awake ();
        disposableEvents = GetComponents<IDisposableEvent>();
        isAllowedToDispose = true;
    }

}
