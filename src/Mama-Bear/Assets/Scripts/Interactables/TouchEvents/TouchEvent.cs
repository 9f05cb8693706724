/*
 * Base for touch behaviours. Each hook is a no-op that returns false, and subclasses override only
 * the phases they handle.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class TouchEvent : MonoBehaviour
{
    /// <summary>
    /// Virtual, so a subclass may override it, and hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public virtual int reactionPriority { get; set; }

    public virtual bool OnTap(PointerEventData eventData = null) { return false; }

    public virtual bool OnTouchStarted(PointerEventData eventData = null) { return false; }

    public virtual bool OnDrag(PointerEventData eventData = null) { return false; }

    public virtual bool OnTouchWillEnd(PointerEventData eventData = null) { return false; }

    public virtual bool OnTouchEnded(PointerEventData eventData = null) { return false; }
}
