/*
 * While a touch lasts, rocks the target forever between two local rotations with the chosen ease
 * and loop type, optionally playing a clip at each step. When the touch is about to end, it snaps
 * the target back to identity.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class RotateOnTouchEvents : TouchEvent
{
    public Transform target;
    public Vector3 startRotation;
    public Vector3 endRotation;
    public float duration = 0.4f;
    public Ease easeFunction = Ease.InOutExpo;
    public LoopType loopType = LoopType.Yoyo;

    [Space(12)]
    [Header("Optional On Step")]
    public AudioClip stepAudioClip;

    Tween rotateTween;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        // Killing a running tween first stops a repeat touch from stacking two loops. Resetting
        // the rotation makes each run begin at startRotation, and -1 loops repeat without end.
        if (rotateTween != null) rotateTween.Kill();
        target.localRotation = Quaternion.Euler(startRotation);
        rotateTween = target.DOLocalRotate(endRotation, duration)
            .SetEase(easeFunction)
            .SetLoops(-1, loopType)
            .OnStepComplete(PlayStepAudioClip);
        return false;
    }

    public override bool OnTouchWillEnd(PointerEventData eventData = null)
    {
        if (rotateTween != null) rotateTween.Kill();
        // Resets to identity, not to startRotation.
        target.localRotation = Quaternion.identity;
        return false;
    }

    private void PlayStepAudioClip()
    {
        if (stepAudioClip != null)
        {
            GameManager.instance.soundKit.PlayClip(stepAudioClip);
        }
    }
}
