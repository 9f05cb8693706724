/*
 * Each time the watched location is entered, asks the respawner to put one disposed item back into
 * this object's storage.
 */
using UnityEngine;

public class RespawnMedicineOnStorage : MonoBehaviour
{
	public Respawner respawner;

	public LocationNavigationController locationNavigationController;

	private ReceiverStorage receiverStorage;

	private void OnLocationEntered()
	{
		respawner.RespawnDisposedInteractable(receiverStorage);
	}

	private void Start()
	{
		// The storage is read before the subscription, so the handler never runs with it unset.
		receiverStorage = GetComponent<ReceiverStorage>();
		locationNavigationController.locationEntered += OnLocationEntered;
	}
}
