using UnityEngine;

/// <summary>
/// The <see cref="CloseEyesOnCharacterCaptured"/> scripts used for closing eyes when character captured.
/// </summary>
public class CloseEyesOnCharacterCaptured : MonoBehaviour, ICharacterCaptorEvents
{
    /// <summary>
    /// Only capture reacts. Release sets the Idle state, which replaces the smiling eyes.
    /// </summary>
    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        interactable.character.stateController.ShowEyesSmile();
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }
}
