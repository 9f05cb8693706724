/*
 * Tracks the one item stored in the stroller through storage events. It lets MaternityStroller
 * switch that item's view layer and touch detector together with storageCollider.
 */
using CalviLioKit;
using UnityEngine;

public class MaternityStrollerStorage : MonoBehaviour, IStorageEvent
{
    /// <summary>
    /// Null when the stroller is empty. The layer methods then do nothing, while EnableStorage and
    /// DisableStorage still toggle the collider.
    /// </summary>
    public Interactable storedInteractable { get; private set; }
    public BoxCollider storageCollider;


    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart = false)
    {
        storedInteractable = interactable;
    }

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        storedInteractable = null;
    }

    public void SetViewOnTopLayer()
    {
        if (storedInteractable != null)
        {
            // Both layers come from the item itself, so SetViewOnOldLayer restores whatever layer
            // the item holds as oldLayer.
            Interactable.SetViewLayer(storedInteractable.view, storedInteractable.onTopLayer);
        }
    }

    public void SetViewOnOldLayer()
    {
        if (storedInteractable != null)
        {
            Interactable.SetViewLayer(storedInteractable.view, storedInteractable.oldLayer);
        }
    }

    public void EnableStorage()
    {
        if (storedInteractable != null)
        {
            storedInteractable.touchDetector.SetActive(true);
        }
        storageCollider.enabled = true;
    }

    public void DisableStorage()
    {
        if (storedInteractable != null)
        {
            storedInteractable.touchDetector.SetActive(false);
        }
        storageCollider.enabled = false;
    }
}
