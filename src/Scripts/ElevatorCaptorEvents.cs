/*
 * Forwards the captor's capture and release callbacks to an ElevatorContent, passing the
 * interactable's character so the elevator's passenger list follows who is on board; drag-over and
 * drag-exit do nothing.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class ElevatorCaptorEvents : MonoBehaviour, ICharacterCaptorEvents
{
    public ElevatorContent elevatorContent;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        elevatorContent.OnCharacterCaptured(interactable.character);
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        elevatorContent.OnCharacterReleased(interactable.character);
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
    }
}
