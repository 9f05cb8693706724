/*
 * Brings a disposed interactable back where it started. Awake records the root position, the
 * view's local rotation and the rigidbody's gravity setting. After disposal, the object is
 * reactivated, reset and given an elastic scale pop. Only when that tween completes does
 * AfterRespawn restore physics and clear the busy flag.
 */
using UnityEngine;
using DG.Tweening;

public class RespawnAfterDisposed : MonoBehaviour, IDisposableEvent {

    private Interactable interactable;
    private Vector3 initialPosition;
    private Vector3 initialRotation;
    private bool useGravityOnStart;

    void IDisposableEvent.OnDisposeStart() { }
    
    void IDisposableEvent.OnDisposeEnd() {
        interactable.gameObject.SetActive(true);
        interactable.transform.position = initialPosition;
        interactable.view.transform.localRotation = Quaternion.Euler(initialRotation);
        // Squashed start scale, so the elastic tween back to one reads as a pop.
        interactable.view.transform.localScale = new Vector3(.4f, .8f, .4f);

        interactable.view.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutElastic).OnComplete(AfterRespawn);
    }

    private void AfterRespawn() {
        interactable.interactableRigidbody.isKinematic = false;
        interactable.interactableRigidbody.useGravity = useGravityOnStart;
        interactable.surfaceCollider.isTrigger = false;
        interactable.SetBusy(false);
    }

	private void Awake () {
        interactable = GetComponent<Interactable>();
        useGravityOnStart = interactable.interactableRigidbody.useGravity;
        initialPosition = transform.position;
        initialRotation = interactable.view.transform.localRotation.eulerAngles;
	}
}
