/*
 * Makes an interactable storable. ReceiverStorage parents it to a slot and calls StoreInPosition,
 * which freezes its physics and tweens it into place. A touch start on a stored item calls
 * ReleaseFromStoring, which lets the storage free the slot and then places the item near the
 * camera. Both paths notify the IStorableEvent components on this object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using CalviLioKit;

public class StorableProperty : InteractableProperty
{

    [Space(12)]
    [Header("Storable Type")]
    public StorableType storableType = StorableType.Null;
    /// <summary>
    /// When set, only storage whose type equals this one accepts it.
    /// </summary>
    public bool exclusive;
    IStorableEvent[] storableEvents;

    [Header("Transform values when stored")]
    public Vector3 positionOnStored = Vector3.zero;
    public Vector3 rotationOnStored = Vector3.zero;
    public Vector3 scaleOnStored = Vector3.one;

    [Space(12)]
    [Header("Storable Size")]
    public StorableSize size = StorableSize.Medium;

	[HideInInspector]
	public int orderInReceiver = -1;

	public ReceiverStorage receiverStorage { get; private set; }
    public bool isStored { get; private set; }

    public override bool OnTouchStarted(PointerEventData eventData)
    {
        if (isStored)
        {
            ReleaseFromStoring();
        }
        return false;
    }

    public void StoreInPosition(ReceiverStorage newReceiverStorage, Vector3 storePosition, bool isStoredOnStart = false)
    {
        // Busy until the 0.1 s move tween ends, so ReceiverStorage does not pick it for release in
        // the meantime.
        interactable.SetBusy(true);

        isStored = true;
        receiverStorage = newReceiverStorage;
        interactable.interactableRigidbody.isKinematic = true;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        // Both colliders go off while stored; a release turns only the surface collider back on.
        interactable.betweenInteractablesCollider.enabled = false;
        interactable.surfaceCollider.enabled = false;

        // Ignoring properties sends the item to the slot origin with unit scale and zero rotation.
        // Otherwise its own stored values apply, and a start-up store leaves the transform as it
        // is.
        if (newReceiverStorage.ignoreStorableProperties)
        {
            transform.DOLocalMove(Vector3.zero, .1f).OnComplete(() =>
            {
                interactable.SetBusy(false);
            });
            interactable.transform.localRotation = Quaternion.identity;
            interactable.view.transform.DOScale(Vector3.one, .1f);
            interactable.view.transform.DOLocalRotate(Vector3.zero, .1f);
        }
        else
        {
            if (!isStoredOnStart)
            {
                transform.DOLocalMove(positionOnStored, .1f).OnComplete(() =>
                {
                    interactable.SetBusy(false);
                });
                interactable.transform.localRotation = Quaternion.identity;
                interactable.view.transform.DOScale(scaleOnStored, .1f);
                interactable.view.transform.DOLocalRotate(rotationOnStored, .1f);
            }
            else
            {
                interactable.SetBusy(false);
            }
        }

        foreach (IStorableEvent storableEvent in storableEvents) storableEvent.OnStored(receiverStorage);
    }

    public void ReleaseFromStoring()
    {
        // Must run first, because the item is reparented out of its slot there, before its world
        // position is set.
        receiverStorage.OnReleasedStorable(interactable);
        // Moves up to 2 units toward the main camera, then adds the storage's release offset. For
        // example, an item 5 units away ends up 3 units away.
        Vector3 destination = Vector3.MoveTowards(transform.position, Camera.main.transform.position, 2f);
        destination += receiverStorage.positionDeltaOnRelease;
        transform.position = destination;
        interactable.interactableRigidbody.isKinematic = false;
        interactable.surfaceCollider.enabled = true;
        interactable.transform.localRotation = Quaternion.identity;

        foreach (IStorableEvent storableEvent in storableEvents) storableEvent.OnReleased(receiverStorage);

        // Cleared after the events run, so they still receive the storage.
        receiverStorage = null;
        isStored = false;
    }

    public override void Awake()
    {
        base.Awake();
        storableEvents = GetComponents<IStorableEvent>();
    }
}
