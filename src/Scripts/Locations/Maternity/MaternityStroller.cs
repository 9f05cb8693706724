/*
 * While the stroller is being touched, it raises the stored item's view to its top layer and
 * switches off that item's touch detector and the storage collider. When the touch is about to
 * end, both are restored. Every handler returns false.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class MaternityStroller : TouchEvent
{
    public MaternityStrollerStorage newbornStorage;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        newbornStorage.SetViewOnTopLayer();
        newbornStorage.DisableStorage();

        return false;
    }

    public override bool OnDrag(PointerEventData eventData = null)
    {
        return false;
    }

    public override bool OnTouchWillEnd(PointerEventData eventData = null)
    {
        newbornStorage.SetViewOnOldLayer();
        newbornStorage.EnableStorage();

        return false;
    }
}
