/*
 * Disables the target collider while a touch is held and enables it again when the touch ends; the
 * target can be any collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleColliderOnTouchEvent : TouchEvent 
{
    public Collider target;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        target.enabled = false;
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData = null)
    {
        target.enabled = true;
        return false;
    }
}
