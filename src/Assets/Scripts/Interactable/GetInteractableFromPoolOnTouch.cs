/*
 * Turns a drag on this object into a drag on an item taken from a pool. The item is activated,
 * moved into the current location, given active physics and marked not busy, and the pointer is
 * handed over to it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class GetInteractableFromPoolOnTouch : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public InteractablesPool pool;
    public bool shouldGetLastChild = false;


    /// <summary>
    /// Left empty, but Unity's event system sends begin-drag only to objects that also implement
    /// IDragHandler.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        if (pool.GetIfInteractableIsAvailableOnPool())
        {
            int index = 0;
            if (shouldGetLastChild)
            {
                // Example: with three pool children and shouldGetLastChild set, index 2 is taken;
                // otherwise index 0 is taken.
                index = pool.GetPoolChildCount() - 1;
            }

            Interactable interactable = pool.GetFromPool(index);
            interactable.gameObject.SetActive(true);
            interactable.transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup);
            interactable.interactableRigidbody.isKinematic = false;
            interactable.surfaceCollider.isTrigger = false;
            interactable.SetBusy(false);

            // Hands the ongoing pointer to the new item so the same gesture keeps dragging it.
            Interactable.TransferTouch(eventData, interactable.gameObject);
        }
    }
}
