/*
 * Passes bed-style capture and release events from a restroom captor to a HallwaySwitcher so it
 * can count occupants. Drag hover events are ignored, and nothing happens when no switcher is
 * assigned.
 */
using UnityEngine;

public class EmbebedRestroomCaptor : MonoBehaviour, ICharacterCaptorEvents
{
    public HallwaySwitcher hallwaySwitcher;

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
    }

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        if (hallwaySwitcher != null)
        {
            hallwaySwitcher.OnCharacterCaptured();
        }
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        if (hallwaySwitcher != null)
        {
            hallwaySwitcher.OnCharacterReleased();
        }
    }

}
