/*
 * Passes bed captor events to birthEngine. A captured character is reported through its character
 * property, and any release clears the bed state. Drag-over and drag-exit events are ignored.
 */
using CalviLioKit;
using UnityEngine;

public class BirthEngineCharacterReceiver : MonoBehaviour, ICharacterCaptorEvents
{
    public BirthEngine birthEngine;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        birthEngine.CharacterEnteredInBed(interactable.character);
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        birthEngine.CharacterLeftBed();
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
       
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
       
    }
}
