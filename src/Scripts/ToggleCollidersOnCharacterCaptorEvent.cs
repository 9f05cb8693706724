/*
 * Keeps one collider enabled only while the captor on this object holds a character: capture
 * enables it, release disables it, and drag callbacks do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using CalviLioKit;

public class ToggleCollidersOnCharacterCaptorEvent : MonoBehaviour, ICharacterCaptorEvents
{    
    public Collider colliderActiveWhenCaptured;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        colliderActiveWhenCaptured.enabled = true;
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        colliderActiveWhenCaptured.enabled = false;
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }

    void Awake()
    {
        // Starting disabled keeps the collider off until the first capture, whatever its state in
        // the scene.
        colliderActiveWhenCaptured.enabled = false;
    }
}
