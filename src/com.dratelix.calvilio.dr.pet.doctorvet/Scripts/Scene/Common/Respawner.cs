/*
 * Brings back one parked child of this object by placing it into a given storage, if the storage
 * has room for it.
 */
using UnityEngine;

public class Respawner : MonoBehaviour
{
    public void RespawnDisposedInteractable(ReceiverStorage storage)
    {
        // Walks children from last to first and stops at the first one that fits, so at most one
        // item is restored per call.
        for (int i = transform.childCount; i > 0; i--)
        {
            StorableProperty storable = transform.GetChild(i - 1).GetComponent<StorableProperty>();
            if (storage.CheckFreeSpace(storable.interactable))
            {
                // Undoes the parked state: frees the item, gives it physics and a solid collider,
                // and shows it before handing it to the storage.
                storable.interactable.SetBusy(false);
                storable.interactable.interactableRigidbody.isKinematic = false;
                storable.interactable.surfaceCollider.isTrigger = false;
                storable.gameObject.SetActive(true);
                storage.StoreInteractable(storable, false);
                break;
            }
        }
    }
}
