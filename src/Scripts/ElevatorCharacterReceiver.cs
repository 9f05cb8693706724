/*
 * Tracks whether a character stands on one elevator place, driven by the captor callbacks on this
 * object. A capture adds a lock to the stretcher slot and the linked wheelchair slot and removes
 * the lock on any assigned frontal lockers; a release reverses each of these. The stretcher
 * storage calls EnableCharacterReceiver and DisableCharacterReceiver to remove or add the lock on
 * this place's own locker.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class ElevatorCharacterReceiver : MonoBehaviour, ICharacterCaptorEvents
{
    public ElevatorStretcherStorage elevatorStretcherStorage;
    public ElevatorWheelchairStorage elevatorWheelchairStorage;

    public bool isCharacterOnElevatorPlace { get; private set; }

    public LogicLockerCollider characterReceiverLocker;

    [Space(12)]
    [Header("Frontal LogicLocks")]
    public LogicLockerCollider frontStretcherLogicLock;
    public LogicLockerCollider frontWheelchairStorageLogicLock;

    public void EnableCharacterReceiver()
    {
        characterReceiverLocker.RemoveLock();
    }

    public void DisableCharacterReceiver()
    {
        characterReceiverLocker.AddLock();
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
    }

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        isCharacterOnElevatorPlace = true;
        elevatorStretcherStorage.CharacterCaptured();
        elevatorWheelchairStorage.CharacterCaptured();

        // Frontal lockers are optional and an unassigned one is skipped, while the two storage
        // references above are used without a null check and must be set.
        if (frontStretcherLogicLock != null)
        {
            frontStretcherLogicLock.RemoveLock();
        }

        if (frontWheelchairStorageLogicLock != null)
        {
            frontWheelchairStorageLogicLock.RemoveLock();
        }
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        isCharacterOnElevatorPlace = false;
        elevatorStretcherStorage.CharacterReleased();
        elevatorWheelchairStorage.CharacterReleased();

        if (frontStretcherLogicLock != null)
        {
            frontStretcherLogicLock.AddLock();
        }

        if (frontWheelchairStorageLogicLock != null)
        {
            frontWheelchairStorageLogicLock.AddLock();
        }
    }
}
