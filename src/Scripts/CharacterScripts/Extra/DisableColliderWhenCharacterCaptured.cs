using UnityEngine;

/// <summary>
/// The <see cref="DisableColliderWhenCharacterCaptured"/> script uses to disable interaction with type of interactable
/// when a character has been captured. For example it can be used to prevent hiding captured character in doll house.
/// </summary>
public class DisableColliderWhenCharacterCaptured : MonoBehaviour, ICharacterCaptorEvents
{
    /// <summary>
    /// Logic locker for self disable on dragging over when captured character.
    /// </summary>
    public LogicLockerCollider logicLockerCollider;

    /// <summary>
    /// Each capture adds one lock and each release removes one, so the two must stay paired. The
    /// locker must be assigned.
    /// </summary>
    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        this.logicLockerCollider.AddLock();
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        this.logicLockerCollider.RemoveLock();
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }
}
