/*
 * A tray with a dish slot and a drink slot. While the tray is held, worn or stored, both slots are
 * disabled, and while held their contents draw on the top layer; all of this is restored when it
 * is let go. The slots report each store and release here, so the tray forbids its own disposal
 * while holding food. It allows disposal again once both slots are empty.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class RestaurantTray : TouchEvent, IWearableEvents, IDisposableEvent, IStorableEvent
{
	public RestaurantTrayStorage dishStorage;
	public RestaurantTrayStorage drinkStorage;

	public Interactable interactable { get; private set; }


	public override bool OnTouchStarted(PointerEventData eventData = null)
	{
		dishStorage.SetViewOnTopLayer();
		drinkStorage.SetViewOnTopLayer();

		// Turns off the stored items' touch detectors and the slot colliders until OnTouchWillEnd
		// turns them back on.
		DisableStorages();

		return false;
	}


	public override bool OnDrag(PointerEventData eventData = null)
	{
		return false;
	}


	public override bool OnTouchWillEnd(PointerEventData eventData = null)
	{
		dishStorage.SetViewOnOldLayer();
		drinkStorage.SetViewOnOldLayer();

		EnableStorages();

		return false;
	}


	public override bool OnTouchEnded(PointerEventData eventData = null)
	{
		return false;
	}


	public bool GetIfIsEmpty()
	{
		return dishStorage.storedInteractable == null && drinkStorage.storedInteractable == null;
	}
	

	public void FoodStoredOnTray()
	{
		// Unity's bool check skips trays that have no disposable.
		if (interactable.disposable)
		{
			interactable.disposable.ForbidDispose();
		}
	}


	public void FoodReleasedFromTray()
	{
		// Checks both slots, so taking one item while the other remains keeps the tray from being
		// disposed of.
		if (dishStorage.storedInteractable == null && drinkStorage.storedInteractable == null)
		{
			interactable.disposable.AllowDispose();
		}
	}

	

	void IWearableEvents.OnWearing(CharacterProperty character)
	{
		DisableStorages();
	}

	void IWearableEvents.OnReleaseFromWearing(CharacterProperty character)
	{
		EnableStorages();
	}



	void IDisposableEvent.OnDisposeStart()
	{
	}

	void IDisposableEvent.OnDisposeEnd()
	{
	}



	void IStorableEvent.OnStored(ReceiverStorage storage)
	{
		DisableStorages();
	}

	void IStorableEvent.OnReleased(ReceiverStorage storage)
	{
		EnableStorages();
	}


	private void DisableStorages()
	{
		dishStorage.DisableStorage();
		drinkStorage.DisableStorage();
	}

	private void EnableStorages()
	{
		dishStorage.EnableStorage();
		drinkStorage.EnableStorage();
	}



	private void Awake()
    {
		interactable = GetComponent<Interactable>();
	}
}
