/*
 * Rotates the laptop lid to -90 degrees about X while a touch is held and back to 0 when it ends.
 * Each rotation takes 0.2 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class Laptop : TouchEvent
{
    public Transform laptopLid;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        laptopLid.DOLocalRotate(new Vector3(-90, 0, 0), 0.2f);
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData = null)
    {
        laptopLid.DOLocalRotate(new Vector3(0, 0, 0), 0.2f);
        return false;
    }
}
