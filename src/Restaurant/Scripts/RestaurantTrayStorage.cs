/*
 * One tray slot that remembers its stored item and tells the tray on each store and release. The
 * tray uses it to switch that item's render layer and to turn the slot's and the item's touch
 * detection on or off.
 */
using UnityEngine;

public class RestaurantTrayStorage : MonoBehaviour, IStorageEvent
{
	public RestaurantTray restaurantTray;
	public BoxCollider storageCollider;

	public Interactable storedInteractable { get; private set; }


	void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart = false)
	{
		// storedInteractable is null exactly when the slot is empty; the tray's emptiness checks
		// depend on it.
		storedInteractable = interactable;
		restaurantTray.FoodStoredOnTray();
	}

	void IStorageEvent.OnReleasedInteractable(Interactable interactable)
	{
		storedInteractable = null;
		restaurantTray.FoodReleasedFromTray();
	}


	public void SetViewOnTopLayer()
    {
		if(storedInteractable != null)
        {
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

    /// <summary>
    /// With no item stored, only the slot collider changes.
    /// </summary>
    public void DisableStorage()
    {
        if (storedInteractable != null)
        {
            storedInteractable.touchDetector.SetActive(false);
        }

        storageCollider.enabled = false;
    }
}
