/*
 * Each time the restaurant location is entered, moves every dish parked under disposedDishesGroup
 * back into the scene and onto the first display storage that holds nothing.
 */
using CalviLioKit;
using UnityEngine;

public class RestaurantDisplayController : MonoBehaviour
{
	public LocationNavigationController locationNavigationController;
	public ReceiverStorage[] displayStorages;
	public Transform disposedDishesGroup;


	public void OnRestaurantEntered()
	{
		// The loop ends only because each dish is reparented out of the group; dishes beyond the
		// number of empty storages stay loose in the interactables group.
		while (disposedDishesGroup.childCount > 0)
		{
			var interactable = disposedDishesGroup.GetChild(0).gameObject.GetComponent<Interactable>();
			interactable.gameObject.SetActive(true);
			interactable.transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);
			interactable.interactableRigidbody.isKinematic = false;
			interactable.surfaceCollider.isTrigger = false;
			interactable.SetBusy(false);

			for (int i = 0; i < displayStorages.Length; i++)
			{
				if (displayStorages[i].numInteractablesStored == 0)
				{
					displayStorages[i].StoreInteractable(interactable.storable, false);
					break;
				}
			}
		}
	}


	private void Start()
	{
		locationNavigationController.locationEntered += OnRestaurantEntered;
	}
}
