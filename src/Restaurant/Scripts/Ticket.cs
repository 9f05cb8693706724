/*
 * A ticket from a dispenser. The first touch while isOnTicketDispenser moves it into the current
 * location and tells the dispenser it was taken. On disposal it returns, hidden, to its Start-time
 * parent and tells the dispenser one was added back.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class Ticket : TouchEvent, IDisposableEvent
{
	public TicketDispenser ticketDispenser;

	[HideInInspector] public bool isOnTicketDispenser;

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
		if (isOnTicketDispenser)
		{
			transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);

			ticketDispenser.OnTicketRemoved();
			isOnTicketDispenser = false;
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

		ticketDispenser.OnTicketAdded();
	}


	private void Awake()
	{
		interactable = GetComponent<Interactable>();
	}


	private void Start()
	{
		// The parent is read in Start, so a Reset on disposal needs Start to have run first.
		startingGroup = transform.parent;
	}
}
