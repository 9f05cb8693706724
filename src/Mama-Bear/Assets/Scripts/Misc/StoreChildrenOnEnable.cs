/*
 * On enable, stores each child interactable that fits into the assigned storage, using start-up
 * placement.
 */
using UnityEngine;

public class StoreChildrenOnEnable : MonoBehaviour
{
    public ReceiverStorage storage;

    private void OnEnable()
    {
        int count = transform.childCount;
        for (int i = 0; i < count; i++)
        {
            // Storing reparents a child away and shrinks childCount, so the index is shifted back
            // by the number removed. For example, with 3 children, after the first is stored, i =
            // 1 reads child 0.
            Interactable interactable = transform.GetChild(i - (count - transform.childCount)).GetComponent<Interactable>();
			if (storage.CheckFreeSpace(interactable))
			{
				interactable.SetBusy(false);
				interactable.interactableRigidbody.isKinematic = false;
				interactable.interactableRigidbody.velocity = Vector3.zero;
				interactable.surfaceCollider.isTrigger = false;
				interactable.gameObject.SetActive(true);
				storage.StoreInteractable(interactable.storable, true);
			}
        }
    }
}
