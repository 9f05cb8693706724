/*
 * Holds interactables in slots grouped by size: the children of each destination transform are
 * slots, and a slot is free while it has no child. CheckReactionConditions reserves one dragged
 * item in interactableToReact; OnDragOver makes it glow, OnDropOver stores it, and a drag exit or
 * a drop elsewhere clears the reservation. Storing parents the item to its slot, lets its
 * StorableProperty tween it in, and notifies the IStorageEvent components here. A drag on the
 * touch detector hands the touch to a stored item; the item's StorableProperty calls
 * OnReleasedStorable when it leaves. After a first store, only items of that size fit until the
 * storage empties.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ReceiverStorage : ReceiverReaction
{
    /// <summary>
    /// In each group the children are slots. A slot takes an item only while it has no child, and
    /// the stored item is parented to it.
    /// </summary>
    [Header("Storage Groups by Size")]
    public Transform destinationBooks;
    public Transform destinationSmall;
    public Transform destinationMedium;
    public Transform destinationLarge;
    public Transform destinationExtraLarge;
    public Transform destinationCostumes;

    [Space(12)]
    [Header("Position Delta When Released")]
    public Vector3 positionDeltaOnRelease;

    [Space(12)]
    [Header("Interactables Stored On Start")]
	public StorableProperty[] interactablesStoredOnStart;
    /// <summary>
    /// When true, start-up items still tween to their stored transform instead of keeping their
    /// placement.
    /// </summary>
    public bool resetPositionsOnStart;

    [Space(12)]
    [Header("Storage Audio Clips")]
    public AudioClip onStoredInteractableClip;
    public AudioClip onReleasedInteractableClip;

    [Space(12)]
    [Header("Storage Type")]
    public StorableType storageType = StorableType.Null;

    [Space(12)]
    [Header("Use Receiver Touch Detector")]
    public Collider touchDetector;

    [Space(12)]
    [Header("Ignore Storable Properties")]
    public bool ignoreStorableProperties;

    [Space(12)]
    [Header("Storage Glow")]
    public GameObject storageGlow;

    IStorageEvent[] storageEvents;
    IStorageDragEvent[] storageDragEvents;
    /// <summary>
    /// Touch-detector colliders of stored items, kept in step with numInteractablesStored.
    /// </summary>
    List<Collider> storedTouchColliders = new List<Collider>();
    /// <summary>
    /// Size lock: Null while empty, which lets any size in.
    /// </summary>
    StorableSize storedInteractableSize = StorableSize.Null;

    public int numInteractablesStored { get; private set; }

    public override bool CheckReactionConditions(Interactable interactable)
    {
        // Only one candidate at a time; while another is reserved, every interactable is refused.
        if (interactableToReact != null) return false;

        // Requires a storable component that is not stored yet, plus room as judged by
        // CheckFreeSpace.
        if (interactable.storable && !interactable.storable.isStored && CheckFreeSpace(interactable))
        {
            if (storageType == interactable.storable.storableType || storageType == StorableType.Null)
            {
                // An exclusive storable enters only storage of its exact type, so a Null-type
                // storage refuses exclusive items of any other type.
                if ((interactable.storable.exclusive && interactable.storable.storableType == storageType) || interactable.storable.exclusive == false) 
                {
					// The reservation is held until a drop, a drag exit or a drop without
					// reaction.
					interactableToReact = interactable;
					return true;
				}
            }
        }

        return false;
    }

    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        // Drag events go out for every interactable passing over, whether it was accepted or not.
        for(int i = 0; i < storageDragEvents.Length; i++)
        {
            storageDragEvents[i].OnInteractableDragOverStorage(interactable);
        }

        // Only the reserved item glows and reports true.
        if(interactable == interactableToReact)
        {
            ShowGlow();
            return true;
        }
        return false;
    }

    public override bool OnDropOver(Interactable interactable)
    {
        // The glow is hidden on any drop; only the reserved item is stored and the reservation
        // cleared.
        HideGlow();
        if (interactableToReact == interactable)
        {
            StoreInteractable(interactable.storable);
            interactableToReact = null;
            return true;
        }
        return false;
    }

    public override void OnDragExit(Interactable interactable)
    {
        HideGlow();
        
        for (int i = 0; i < storageDragEvents.Length; i++)
        {
            storageDragEvents[i].OnInteractableDragExitStorage(interactable);
        }

        // Leaves another item's reservation untouched.
        if (interactableToReact == interactable) {
            interactableToReact = null;
        }
    }

    public override void OnDropWithoutReaction(Interactable interactable)
    {
        HideGlow();
        if (interactableToReact == interactable)
        {
            interactableToReact = null;
        }
    }

    /// <summary>
    /// Activates or deactivates whole GameObjects: each stored item's touch-collider object and
    /// this storage's touch detector.
    /// </summary>
    public void SetStoredCollidersState(bool isEnabled)
    {
        foreach (Collider collider in storedTouchColliders)
        {
            collider.gameObject.SetActive(isEnabled);
        }
        if (touchDetector != null)
        {
            touchDetector.gameObject.SetActive(isEnabled);
        }  
    }

    /// <summary>
    /// Plays a release sound, reactivates a non-busy stored item's own touch detector, and hands
    /// the running pointer touch to that item. The item stays stored here; un-storing happens in
    /// OnReleasedStorable.
    /// </summary>
    public void ReleaseStoredInteractable(PointerEventData eventData)
    {
        if (numInteractablesStored <= 0) { return; }

        Interactable interactable = GetStoredInteractable();
        // Null when every stored item is busy, for example while still tweening into its slot;
        // then nothing happens.
        if (interactable != null)
        {
            if (onReleasedInteractableClip != null) GameManager.instance.soundKit.PlayClip(onReleasedInteractableClip, SoundKitChannel.SFX_CHANNEL);
            else GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);

            interactable.touchDetector.SetActive(true);
            Interactable.TransferTouch(eventData, interactable.gameObject);
        }
    }

    public void OnReleasedStorable(Interactable interactable)
    {
        // Reparenting out of the slot is what frees it, since free slots are found by having no
        // children.
        interactable.transform.SetParent(SceneNavigationController.instance.actualLocation.transform);
        RemoveStorable(interactable.storable);
        interactable.storable.orderInReceiver = -1;

        // The size lock is lifted only when the last item leaves.
        if(numInteractablesStored <= 0)
        {
            storedInteractableSize = StorableSize.Null;
        }

        for (int i = 0; i < storageEvents.Length; i++)
        {
            storageEvents[i].OnReleasedInteractable(interactable);
        }
    }

    /// <summary>
    /// The caller must ensure a free slot of the storable's size. Drops pass
    /// CheckReactionConditions first, and StoreChildrenOnEnable checks CheckFreeSpace first.
    /// </summary>
    public void StoreInteractable(StorableProperty storable, bool isStart = false)
    {
        if (onStoredInteractableClip != null) GameManager.instance.soundKit.PlayClip(onStoredInteractableClip, SoundKitChannel.SFX_CHANNEL);

        Vector3 destination = Vector3.zero;
        Vector3 normal = Vector3.zero;
        // Lowest empty slot index: with slots 0 and 1 filled and 2 empty, this gives 2. The index
        // is kept on the storable as orderInReceiver.
        int freePosition = GetFreePosition(storable.size);
		storable.orderInReceiver = freePosition;


        // Parents the storable to its slot, so StorableProperty's local tweens are relative to
        // that slot.
        switch (storable.size)
        {
            case StorableSize.Book:
                destination = destinationBooks.GetChild(freePosition).position;
                normal = destinationBooks.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationBooks.GetChild(freePosition));
                break;
            case StorableSize.Small:
                destination = destinationSmall.GetChild(freePosition).position;
                normal = destinationSmall.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationSmall.GetChild(freePosition));
                break;
            case StorableSize.Medium:
                destination = destinationMedium.GetChild(freePosition).position;
                normal = destinationMedium.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationMedium.GetChild(freePosition));
                break;
            case StorableSize.Large:
                destination = destinationLarge.GetChild(freePosition).position;
                normal = destinationLarge.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationLarge.GetChild(freePosition));
                break;
            case StorableSize.ExtraLarge:
                destination = destinationExtraLarge.GetChild(freePosition).position;
                normal = destinationExtraLarge.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationExtraLarge.GetChild(freePosition));
                break;
            case StorableSize.Costume:
                destination = destinationCostumes.GetChild(freePosition).position;
                normal = destinationCostumes.GetChild(freePosition).rotation.eulerAngles;
                storable.transform.SetParent(destinationCostumes.GetChild(freePosition));
                break;
        }

        // Locks the storage to this size until it empties.
        storedInteractableSize = storable.size;
        // The third argument is true only for start-up stores with resetPositionsOnStart off. For
        // example, isStart true and reset false skips the move tween, unless properties are
        // ignored.
        storable.StoreInPosition(this, destination, isStart && !resetPositionsOnStart);

        if (touchDetector != null) storable.interactable.touchDetector.SetActive(false);

        // Counted after StoreInPosition, so storage events see a count that includes this item.
        AddStorable(storable);
        for (int i = 0; i < storageEvents.Length; i++)
        {
            storageEvents[i].OnStoredInteractable(storable.interactable, isStart);
        }
    }

    /// <summary>
    /// True when the item's size group has an empty slot and the storage is either empty or holds
    /// that size. For example, while holding Small items, a Medium one is refused even with medium
    /// slots free.
    /// </summary>
    public bool CheckFreeSpace(Interactable interactable)
    {
        bool isFreePosition = GetFreePosition(interactable.storable.size) > -1;

        bool isSameSizeAsStored = (storedInteractableSize == StorableSize.Null) || (storedInteractableSize == interactable.storable.size);

        return (isFreePosition && isSameSizeAsStored);
    }

    private void AddStorable(StorableProperty storable)
    {
        storedTouchColliders.Add(storable.interactable.touchDetector.GetComponent<Collider>());
        numInteractablesStored += 1;
    }

    private void RemoveStorable(StorableProperty storable)
    {
        storedTouchColliders.Remove(storable.interactable.touchDetector.GetComponent<Collider>());
        numInteractablesStored -= 1;
    }

    /// <summary>
    /// Returns the lowest index of a childless slot in the group for this size. Returns -1 when
    /// that group is unassigned or full, or when the size has no group, such as Null.
    /// </summary>
    private int GetFreePosition(StorableSize size)
    {
        switch (size)
        {
            case StorableSize.Book:
                if(destinationBooks != null)
                {
                    for (int i = 0; i < destinationBooks.childCount; i++)
                    {
                        if (destinationBooks.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
            case StorableSize.Small:
                if (destinationSmall != null)
                {
                    for (int i = 0; i < destinationSmall.childCount; i++)
                    {
                        if (destinationSmall.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
            case StorableSize.Medium:
                if (destinationMedium != null)
                {
                    for (int i = 0; i < destinationMedium.childCount; i++)
                    {
                        if (destinationMedium.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
            case StorableSize.Large:
                if (destinationLarge != null)
                {
                    for (int i = 0; i < destinationLarge.childCount; i++)
                    {
                        if (destinationLarge.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
            case StorableSize.ExtraLarge:
                if (destinationExtraLarge != null)
                {
                    for (int i = 0; i < destinationExtraLarge.childCount; i++)
                    {
                        if (destinationExtraLarge.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
            case StorableSize.Costume:
                if (destinationCostumes != null)
                {
                    for (int i = 0; i < destinationCostumes.childCount; i++)
                    {
                        if (destinationCostumes.GetChild(i).childCount == 0)
                        {
                            return i;
                        }
                    }
                }
                break;
        }
        return -1;
    }

    /// <summary>
    /// Scans groups in a fixed order from books to costumes, and within each group from the highest
    /// slot index down. Returns the first non-busy Interactable found under a slot, or null.
    /// </summary>
    private Interactable GetStoredInteractable()
    {
        Interactable interactable = null;

        if (destinationBooks != null)
        {
            // Counts down from childCount and reads child i - 1, so 3 slots are checked as 2, 1,
            // 0.
            for (int i = destinationBooks.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationBooks.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }
        if (destinationSmall != null)
        {
            for (int i = destinationSmall.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationSmall.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }
        if (destinationMedium)
        {
            for (int i = destinationMedium.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationMedium.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }
        if (destinationLarge)
        {
            for (int i = destinationLarge.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationLarge.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }
        if (destinationExtraLarge)
        {
            for (int i = destinationExtraLarge.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationExtraLarge.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }
        if (destinationCostumes)
        {
            for (int i = destinationCostumes.childCount; i > 0; i--)
            {
                Interactable auxInteractable = destinationCostumes.GetChild(i - 1).GetComponentInChildren<Interactable>();
                if (auxInteractable != null && !auxInteractable.isBusy) { return auxInteractable; }
            }
        }

        return interactable;
    }

    /// <summary>
    /// storageGlow is optional; both glow helpers do nothing without it.
    /// </summary>
    void ShowGlow()
    {
        if (storageGlow != null)
            storageGlow.SetActive(true);
    }

    void HideGlow()
    {
        if (storageGlow != null)
            storageGlow.SetActive(false);
    }

    /// <summary>
    /// Gathered in Awake, so the lists exist before Start stores the initial items and fires their
    /// events.
    /// </summary>
    void Awake()
    {
        storageEvents = GetComponents<IStorageEvent>();
        storageDragEvents = GetComponents<IStorageDragEvent>();
    }

    void Start()
    {
        for (int i = 0; i < interactablesStoredOnStart.Length; i++)
        {
            // Each entry is stored with isStart true, reaching its storable through its
            // interactable.
            StoreInteractable(interactablesStoredOnStart[i].interactable.storable, true);
        }
    }
}
