/*
 * Keeps two storages exclusive: storing anything here hides otherStorage, and releasing it shows
 * otherStorage again.
 */
using UnityEngine;

public class AmbulanceToggleStorages : MonoBehaviour, IStorageEvent
{
	public ReceiverStorage otherStorage;

	void IStorageEvent.OnReleasedInteractable(Interactable interactable)
	{
		otherStorage.gameObject.SetActive(true);
	}

	void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
	{
		otherStorage.gameObject.SetActive(false);
	}
}
