/*
 * Folds a stretcher's wheels when it is stored in the ambulance and unfolds them when it is
 * released; items without StretcherWheels are ignored.
 */
using UnityEngine;

public class AmbulanceStretcherStorage : MonoBehaviour, IStorageEvent
{
	void IStorageEvent.OnReleasedInteractable(Interactable interactable)
	{
		var stretcherWheels = interactable.GetComponent<StretcherWheels>();
		if (stretcherWheels != null) stretcherWheels.UnfoldWheels();
	}

	void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
	{
		var stretcherWheels = interactable.GetComponent<StretcherWheels>();
		if (stretcherWheels != null) stretcherWheels.FoldWheels();
	}
}
