/*
 * Switches the X-ray display on while a character is captured and back to its idle neon when
 * released. Sound plays only when the capture asks for it.
 */
using UnityEngine;

public class LabXRay : MonoBehaviour, ICharacterCaptorEvents
{
    public GameObject xRayOn;
    public GameObject xRayNeon;

    #region ICharacterCaptorEvents

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        xRayOn.SetActive(true);
        xRayNeon.SetActive(false);

        // playSound is false for captures that should stay silent. Release never plays a sound.
        if (playSound)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.xRayOn);
        }
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        xRayOn.SetActive(false);
        xRayNeon.SetActive(true);
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
            
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
            
    }

    #endregion

    /// <summary>
    /// Sets the idle look, xRayOn hidden and neon shown, before any capture.
    /// </summary>
    void Start()
    {
        xRayOn.SetActive(false);
        xRayNeon.SetActive(true);
    }
}
