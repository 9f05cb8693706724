using UnityEngine;

/// <summary>
/// The <see cref="ICharacterCaptorEvents"/> interface used by <see cref="CharacterCaptor"/> for send calling events on <see cref="Interactable"/> components.
/// </summary>
public interface ICharacterCaptorEvents
{
    /// <summary>
    /// Call when captured character has been dropped in bordes.
    /// </summary>
    /// <param name="interactable">Character interactable</param>
    void OnCharacterCaptured(Interactable interactable, bool playSound);

    /// <summary>
    /// Call when captured character has been released.
    /// </summary>
    /// <param name="interactable">Character interactable</param>
    void OnCharacterReleased(Interactable interactable, bool playSound);

    /// <summary>
    /// Call when captured character has been dragged over bordes.
    /// </summary>
    /// <param name="interactable">Character interactable</param>
    void OnDragCharacterOver(Interactable interactable);

    /// <summary>
    /// Call when captured character has been dragged outside bordes.
    /// </summary>
    /// <param name="interactable">Character interactable</param>
    void OnDragCharacterExit(Interactable interactable);
}
