/*
 * A bill from the ATM. The first touch while isOnAtm moves it to the current location's
 * interactables group, frees the ATM for the next tap and refreshes the ATM view. On disposal it
 * returns, hidden, to the parent it had at Start.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class ATM_Money : TouchEvent, IDisposableEvent
{
	public ATM atm;

	[HideInInspector] public bool isOnAtm;

	private Transform startingGroup;
	private Interactable interactable;


	void IDisposableEvent.OnDisposeStart()
	{
	}

	void IDisposableEvent.OnDisposeEnd()
	{
		Reset();
	}


	public override bool OnTouchStarted(PointerEventData eventData = null)
	{
		if (isOnAtm)
		{
			// Leaving billGroup is what lowers the ATM's child count, so UpdateView must run after
			// this reparenting.
			transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);

			atm.OnBillRemoved();
			isOnAtm = false;

			atm.UpdateView();
		}

		return false;
	}


	private void Reset()
	{
		transform.SetParent(startingGroup);
		transform.localPosition = Vector3.zero;

		gameObject.SetActive(false);
		interactable.interactableRigidbody.isKinematic = false;
		interactable.surfaceCollider.isTrigger = false;

		atm.UpdateView();
	}


	private void Awake()
	{
		interactable = GetComponent<Interactable>();
	}


	private void Start()
	{
		// The parent is read in Start, so a Reset before Start would lose the return target.
		startingGroup = transform.parent;
	}
}
