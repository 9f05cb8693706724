/*
 * While a touch lasts, moves the target back and forth forever between two local positions with
 * the chosen ease and loop type, optionally playing a clip at each step. When the touch is about
 * to end, it stops and returns the target to its local origin.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class MoveOnTouchEvents : TouchEvent
{
    public Transform target;
    public Vector3 startPosition;
    public Vector3 endPosition;
    public float duration = 0.4f;
    public Ease easeFunction = Ease.InOutExpo;
    public LoopType loopType = LoopType.Yoyo;

    [Space(12)]
    [Header("Optional AudioClip On Step")]
    public AudioClip stepAudioClip;

    Tween movementTween;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        // Killing a running tween first stops a repeat touch from stacking loops, and -1 loops
        // repeat without end.
        if (movementTween != null) movementTween.Kill();
        target.localPosition = startPosition;
        movementTween = target.DOLocalMove(endPosition, duration)
            .SetEase(easeFunction)
            .SetLoops(-1, loopType)
            .OnStepComplete(PlayStepAudioClip);
        return false;
    }

    public override bool OnTouchWillEnd(PointerEventData eventData = null)
    {
        if (movementTween != null) movementTween.Kill();
        // Returns to local zero, not to startPosition.
        target.localPosition = Vector3.zero;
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
