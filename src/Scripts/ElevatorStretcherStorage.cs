/*
 * Handles the elevator's stretcher slot. Storing a stretcher adds locks to both character
 * receivers and both wheelchair storages, registers any character riding it as a passenger,
 * removes the locks on the optional front lockers and locks every locker on the stretcher itself;
 * releasing it reverses each step. The receivers and wheelchair storages call CharacterCaptured
 * and CharacterReleased to lock or unlock this slot while they hold a character, so the stretcher
 * and the side places exclude each other.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class ElevatorStretcherStorage : MonoBehaviour, IStorageEvent
{
    public ElevatorContent elevatorContent;
    public ElevatorCharacterReceiver leftElevatorCharacterReceiver;
    public ElevatorCharacterReceiver rightElevatorCharacterReceiver;
    public ElevatorWheelchairStorage leftElevatorWheelchairStorage;
    public ElevatorWheelchairStorage rightElevatorWheelchairStorage;
    public LogicLockerCollider elevatorStretcherStorageLogicLocker;

    [Space(12)]
    [Header("Front Logic Lockers")]
    public LogicLockerCollider frontLeftWheelStorageLogicLocker;

    public LogicLockerCollider frontRightWheelStorageLogicLocker;

    public LogicLockerCollider frontLeftCharacterReceiverLogicLocker;

    public LogicLockerCollider frontRightCharacterReceiverLogicLocker;

    /// <summary>
    /// Called by the character receivers and wheelchair storages when they take a character, so the
    /// stretcher slot is locked while a side place is occupied.
    /// </summary>
    public void CharacterCaptured()
    {
        elevatorStretcherStorageLogicLocker.AddLock();
    }

    public void CharacterReleased()
    {
        elevatorStretcherStorageLogicLocker.RemoveLock();
    }

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        leftElevatorCharacterReceiver.EnableCharacterReceiver();
        rightElevatorCharacterReceiver.EnableCharacterReceiver();

        leftElevatorWheelchairStorage.EnableStorage();
        rightElevatorWheelchairStorage.EnableStorage();

        CharacterCaptor captor = interactable.GetComponentInChildren<CharacterCaptor>();
        // Only a stretcher carrying a captured character changes the passenger list; an empty
        // stretcher still switches all the locks.
        if (captor != null && captor.characterCaptured != null)
        {
            elevatorContent.OnCharacterReleased(captor.characterCaptured.character);
        }

        // Front lockers are optional and skipped when unassigned.
        if (frontLeftWheelStorageLogicLocker != null)
        {
            frontLeftWheelStorageLogicLocker.AddLock();
        }

        if (frontRightWheelStorageLogicLocker != null)
        {
            frontRightWheelStorageLogicLocker.AddLock();
        }

        if (frontLeftCharacterReceiverLogicLocker != null)
        {
            frontLeftCharacterReceiverLogicLocker.AddLock();
        }

        if (frontRightCharacterReceiverLogicLocker != null)
        {
            frontRightCharacterReceiverLogicLocker.AddLock();
        }

        // GetComponentsInChildren also returns lockers on the stretcher's own object; removing
        // their locks undoes the locks added when it was stored.
        LogicLockerCollider[] interactableLogicLockers = interactable.GetComponentsInChildren<LogicLockerCollider>();

        foreach (LogicLockerCollider interactableLogicLocker in interactableLogicLockers)
        {
            interactableLogicLocker.RemoveLock();
        }
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        // Storing mirrors the release steps, adding a lock to both side places and both wheelchair
        // slots first.
        leftElevatorCharacterReceiver.DisableCharacterReceiver();
        rightElevatorCharacterReceiver.DisableCharacterReceiver();

        leftElevatorWheelchairStorage.DisableStorage();
        rightElevatorWheelchairStorage.DisableStorage();

        CharacterCaptor captor = interactable.GetComponentInChildren<CharacterCaptor>();
        if (captor != null && captor.characterCaptured != null)
        {
            elevatorContent.OnCharacterCaptured(captor.characterCaptured.character);
        }

        if (frontLeftWheelStorageLogicLocker != null)
        {
            frontLeftWheelStorageLogicLocker.RemoveLock();
        }

        if (frontRightWheelStorageLogicLocker != null)
        {
            frontRightWheelStorageLogicLocker.RemoveLock();
        }

        if (frontLeftCharacterReceiverLogicLocker != null)
        {
            frontLeftCharacterReceiverLogicLocker.RemoveLock();
        }

        if (frontRightCharacterReceiverLogicLocker != null)
        {
            frontRightCharacterReceiverLogicLocker.RemoveLock();
        }

        LogicLockerCollider[] interactableLogicLockers = interactable.GetComponentsInChildren<LogicLockerCollider>();
        foreach (LogicLockerCollider interactableLogicLocker in interactableLogicLockers)
        {
            interactableLogicLocker.AddLock();
        }
    }
}
