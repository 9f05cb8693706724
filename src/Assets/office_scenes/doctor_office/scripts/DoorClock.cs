/*
 * Animates the two hands of a clock from the system clock in a loop that refreshes itself. The
 * hour hand follows the current minute and the minute hand follows the current second. Each
 * refresh starts when the previous minute-hand tween completes, so the hands update about once a
 * second.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class DoorClock : MonoBehaviour
{
    public Transform hourHand;
    public Transform minuteHand;

    private Vector3 newMinuteRotation;
    private Vector3 newHourRotation;

	void Start ()
    {
        UpdateClock();
    }

    private void UpdateClock()
    {
        // 6 degrees per unit on a 60-step dial: minute 15 gives -90 degrees about Z.
        newHourRotation = new Vector3(0, 0, -(6f * (DateTime.Now.Minute)));
        hourHand.DOKill(false);
        hourHand.DOLocalRotate(newHourRotation, 1f).SetEase(Ease.OutElastic);

        newMinuteRotation = new Vector3(0, 0, -(6f * (DateTime.Now.Second)));
        minuteHand.DOKill(false);
        // The completion callback calls UpdateClock again, which keeps the loop running. DOKill
        // above keeps the tweens from stacking.
        minuteHand.DOLocalRotate(newMinuteRotation, 1f).SetEase(Ease.OutElastic).OnComplete(() => UpdateClock());
    }
}
