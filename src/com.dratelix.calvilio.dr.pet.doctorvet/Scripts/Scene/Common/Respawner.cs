using UnityEngine;

public class Respawner : MonoBehaviour
{
    public void RespawnDisposedInteractable(ReceiverStorage storage)
    {
        for (int num = base.transform.childCount; num > 0; num--)
        {
            StorableProperty component = base.transform.GetChild(num - 1).GetComponent<StorableProperty>();
            if (storage.CheckFreeSpace(component.interactable))
            {
                component.interactable.SetBusy(false);
                component.interactable.interactableRigidbody.isKinematic = false;
                component.interactable.surfaceCollider.isTrigger = false;
                component.gameObject.SetActive(true);
                storage.StoreInteractable(component, false);
                break;
            }
        }
    }
}
