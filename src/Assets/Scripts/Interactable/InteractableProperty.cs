/*
 * Base for touch components on an interactable; Awake caches the sibling Interactable, so
 * subclasses that override Awake must call base.
 */
using UnityEngine;

public class InteractableProperty : TouchEvent
{
    public Interactable interactable { get; private set; }


    public static implicit operator bool(InteractableProperty me)
    {
        // Uses Unity's null comparison, so destroyed components also read as false.
        return me != null;
    }

    public virtual void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
