/*
 * A tappable clock that cycles through three preset times. The hands spin to each new time over 2
 * seconds. Otherwise the minute hand ticks back 6 degrees every second. A tap advances clockTime,
 * squashes the clock with tap particles and sound, and replaces the tick loop with the move to the
 * next preset. The tick loop restarts when that move completes.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class ClockFeedbackAction : MonoBehaviour, IFeedbackAction
{
    public Transform clock, hourHand, minuteHand;

    private int clockTime;
    /// <summary>
    /// Minute angles beyond 360 let the FastBeyond360 tweens spin the hand through several full
    /// turns instead of taking the shortest way.
    /// </summary>
    private Vector3 hourHandRotation0 = new Vector3(0f, 0f, -290f);
    private Vector3 minuteHandRotation0 = new Vector3(0f, 0f, -1510f);
    private Vector3 hourHandRotation1 = new Vector3(0f, 0f, -90f);
    private Vector3 minuteHandRotation1 = new Vector3(0f, 0f, -1105f);
    private Vector3 hourHandRotation2 = new Vector3(0f, 0f, 30f);
    private Vector3 minuteHandRotation2 = new Vector3(0f, 0f, -1870f);


    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        // Cycles 0, 1, 2, 0; after 2 the next tap wraps to 0.
        clockTime++;

        if (clockTime > 2)
        {
            clockTime = 0;
        }

        Vector3 position = Camera.main.WorldToScreenPoint(this.transform.position);
        EffectsController.instance.ShowTapParticles(position, false);

        clock.localScale = new Vector3(1.2f, 0.8f, 1.2f);
        clock.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);

        MoveClockHands();
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.clockClip);
    }

    private void MoveClockHands()
    {
        // Kills the tick loop so it cannot fight the preset rotation.
        minuteHand.DOKill();
        Vector3 hourHandRotation = hourHandRotation0;
        Vector3 minuteHandRotation = minuteHandRotation0;
        if (clockTime == 1)
        {
            hourHandRotation = hourHandRotation1;
            minuteHandRotation = minuteHandRotation1;
        }
        else if (clockTime == 2)
        {
            hourHandRotation = hourHandRotation2;
            minuteHandRotation = minuteHandRotation2;
        }

        hourHand.DOLocalRotate(hourHandRotation, 2f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad);
        minuteHand.DOLocalRotate(minuteHandRotation, 2f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuad).OnComplete(() => MoveClockMinutes());
    }

    private void MoveClockMinutes()
    {
        minuteHand.DOKill();
        // 6 degrees is one minute mark (360 / 60); eulerAngles is read back within 0 to 360, so
        // each tick starts from the normalised angle.
        Vector3 minuteHandRotation = minuteHand.localRotation.eulerAngles - new Vector3(0f, 0f, 6f);
        // Each tick schedules the next, so the loop runs until a DOKill on the minute hand.
        minuteHand.DOLocalRotate(minuteHandRotation, 1f, RotateMode.FastBeyond360).SetEase(Ease.OutElastic).OnComplete(() => MoveClockMinutes());
    }

    private void Start()
    {
        clockTime = 0;
        hourHand.localRotation = Quaternion.Euler(hourHandRotation0);
        minuteHand.localRotation = Quaternion.Euler(minuteHandRotation0);

        MoveClockMinutes();
    }

}
