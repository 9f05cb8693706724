/*
 * Translates storage and drag events on the incubator into incubator calls. It reacts only to
 * storable items whose storable type is NewBorn and ignores everything else. Drag-over and
 * drag-exit map to OnCharacterOver and OnCharacterExit. Storing maps to OnCharacterCaptured with
 * true, and releasing maps to OnCharacterReleased.
 */
using CalviLioKit;
using UnityEngine;

public class NewbornIncubatorStorage : MonoBehaviour, IStorageEvent, IStorageDragEvent
{
    public Incubator incubator;

    void IStorageDragEvent.OnInteractableDragExitStorage(Interactable interactable)
    {
        // The null check keeps storableType from being read on an item with no storable component.
        if (interactable.storable != null)
        {
            if (interactable.storable.storableType == StorableType.NewBorn)
            {
                incubator.OnCharacterExit();
            }
        }
    }

    void IStorageDragEvent.OnInteractableDragOverStorage(Interactable interactable)
    {
        if (interactable.storable != null)
        {
            if (interactable.storable.storableType == StorableType.NewBorn)
            {
                incubator.OnCharacterOver();
            }
        }
    }

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        if (interactable.storable != null)
        {
            if (interactable.storable.storableType == StorableType.NewBorn)
            {
                incubator.OnCharacterReleased();
            }
        }
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        if (interactable.storable != null)
        {
            if (interactable.storable.storableType == StorableType.NewBorn)
            {
                incubator.OnCharacterCaptured(true);
            }
        }
    }
}
