/*
 * Pool hooks for the gift counter: an added gift is centred, turned 20 degrees about Y and hidden,
 * and a removed one is shown again with gravity off.
 */
using UnityEngine;

public class GiftsCounterPool : MonoBehaviour, IPoolReaction
{
	void IPoolReaction.OnInteractableAddedToPool(Interactable interactable)
	{
		interactable.transform.localPosition = Vector3.zero;
		interactable.view.transform.localRotation = Quaternion.Euler(new Vector3(0f, 20f, 0f));
		interactable.gameObject.SetActive(false);
	}

	void IPoolReaction.OnInteractableRemovedFromPool(Interactable interactable)
	{
		interactable.gameObject.SetActive(true);
		interactable.interactableRigidbody.useGravity = false;
	}
}
