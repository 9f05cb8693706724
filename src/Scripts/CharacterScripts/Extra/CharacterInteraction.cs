/*
 * Default reaction for items dragged onto a character, which receivers call through these virtual
 * methods.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The <see cref="CharacterInteraction"/> class is the base class to create character reactions on receiver events.
/// </summary>
public class CharacterInteraction : InteractableProperty
{
    /// <summary>
    /// Always true, and the setter discards its value.
    /// </summary>
    public virtual bool shouldCharacterLook
    {
        get
        {
            return true;
        }
        protected set
        {
        }
    }

    /// <summary>
    /// Returning false means a plain instance never matches, so a subclass must override this to
    /// react.
    /// </summary>
    public virtual bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        return false;
    }

    public virtual void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
    {
    }

    public virtual void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
    }

    /// <summary>
    /// Returning false tells the receiver that the drop was not consumed.
    /// </summary>
    public virtual bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        return false;
    }
}
