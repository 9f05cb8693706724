/*
 * When a touch ends, this jumps the interactable back to the world position and view rotation
 * captured in Start. It stays busy until the rotation tween completes.
 */
using UnityEngine;
using DG.Tweening;


public class BackToPositionAndRotationOnDropTouchEvent : TouchEvent
{
    private Interactable interactable;
    private Vector3 startingPosition;
    private Vector3 startingRotation;

    public override bool OnTouchEnded(UnityEngine.EventSystems.PointerEventData eventData)
    {
        interactable.SetBusy(true);
        interactable.transform.DOJump(startingPosition, 1f, 1, 0.5f).SetEase(Ease.OutQuad);
        interactable.view.transform.DORotate(startingRotation, .5f).OnComplete(EndRestortingPositionAndRotation);
        // Gravity is off and velocity is zero, so physics does not fight the 0.5 s jump tween.
        interactable.interactableRigidbody.useGravity = false;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        return false;
    }

    void EndRestortingPositionAndRotation()
    {
        interactable.SetBusy(false);
    }

    void Start()
    {
        interactable = GetComponent<Interactable>();
        startingPosition = interactable.transform.position;
        // Copies the view's Euler angles only once, so later moves do not change the return
        // target.
        startingRotation = new Vector3(interactable.view.transform.rotation.eulerAngles.x, interactable.view.transform.rotation.eulerAngles.y, interactable.view.transform.rotation.eulerAngles.z);
    }
}
