/*
 * Handles one wheelchair slot in the elevator. Storing a wheelchair flags the place occupied,
 * locks the stretcher slot and the linked character receiver, registers any rider as a passenger,
 * removes the locks on the optional frontal lockers and locks the wheelchair's own lockers;
 * releasing undoes each step. EnableStorage and DisableStorage toggle this slot's locker and are
 * driven by the stretcher storage and, through CharacterCaptured and CharacterReleased, by a
 * character receiver.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class ElevatorWheelchairStorage : MonoBehaviour, IStorageEvent
{
    public ElevatorContent elevatorContent;
    public ElevatorCharacterReceiver elevatorCharacterReceiver;
    public ElevatorStretcherStorage elevatorStretcherStorage;
    public LogicLockerCollider elevatorWheelChairStorageLogicLocker;

    [Space(12)]
    [Header("Frontal LogicLocks")]
    public LogicLockerCollider frontStretcherLogicLock;
    public LogicLockerCollider frontCharacterReceiverLogicLock;

    /// <summary>
    /// True from storing a wheelchair until it is released.
    /// </summary>
    public bool isCharacterOnElevatorPlace { get; private set; }

    public void EnableStorage()
    {
        elevatorWheelChairStorageLogicLocker.RemoveLock();
    }

    public void DisableStorage()
    {
        elevatorWheelChairStorageLogicLocker.AddLock();
    }
    
    /// <summary>
    /// Called by the character receiver on capture, so a standing character and a stored wheelchair
    /// cannot share the place.
    /// </summary>
    public void CharacterCaptured()
    {
        DisableStorage();
    }

    public void CharacterReleased()
    {
        EnableStorage();
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        isCharacterOnElevatorPlace = true;
        elevatorStretcherStorage.CharacterCaptured();
        elevatorCharacterReceiver.DisableCharacterReceiver();

        CharacterCaptor captor = interactable.GetComponentInChildren<CharacterCaptor>();

        // A wheelchair without a captured rider changes only the locks, not the passenger list.
        if (captor != null && captor.characterCaptured != null)
        {
            elevatorContent.OnCharacterCaptured(captor.characterCaptured.character);
        }

        if (frontStretcherLogicLock != null)
        {
            frontStretcherLogicLock.RemoveLock();
        }

        if (frontCharacterReceiverLogicLock != null)
        {
            frontCharacterReceiverLogicLock.RemoveLock();
        }

        // Adds locks to the wheelchair's own lockers, including those on its root object, while it
        // is stored; release removes them.
        LogicLockerCollider[] interactableLogicLockers = interactable.GetComponentsInChildren<LogicLockerCollider>();
        foreach (LogicLockerCollider interactableLogicLocker in interactableLogicLockers)
        {
            interactableLogicLocker.AddLock();
        }
    }

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        isCharacterOnElevatorPlace = false;
        elevatorStretcherStorage.CharacterReleased();
        elevatorCharacterReceiver.EnableCharacterReceiver();

        CharacterCaptor captor = interactable.GetComponentInChildren<CharacterCaptor>();
        if (captor != null && captor.characterCaptured != null)
        {
            elevatorContent.OnCharacterReleased(captor.characterCaptured.character);
        }

        if (frontStretcherLogicLock != null)
        {
            frontStretcherLogicLock.AddLock();
        }

        if (frontCharacterReceiverLogicLock != null)
        {
            frontCharacterReceiverLogicLock.AddLock();
        }

        LogicLockerCollider[] interactableLogicLockers = interactable.GetComponentsInChildren<LogicLockerCollider>();
        foreach (LogicLockerCollider interactableLogicLocker in interactableLogicLockers)
        {
            interactableLogicLocker.RemoveLock();
        }
    }
}
