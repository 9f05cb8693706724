/*
 * Plays the clip on the SFX channel at once, then again every delayBetweenReps seconds while a
 * touch is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;
using DG.Tweening;

public class PlaySoundWhileTouchEvent : TouchEvent {

    public AudioClip clip;
    public float delayBetweenReps;
    private bool isTouching;
    private Tween repeatingDelayed;

    public override bool OnTouchStarted(PointerEventData eventData)
    {
        isTouching = true;
        PlaySound();
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData)
    {
        isTouching = false;
        if (repeatingDelayed != null) repeatingDelayed.Kill();
        return false;
    }

    private void PlaySound()
    {
        GameManager.instance.soundKit.PlayClip(clip, SoundKitChannel.SFX_CHANNEL);
        // Each play schedules the next one. A touch end kills the pending call and clears
        // isTouching, and together these end the chain.
        if (isTouching) repeatingDelayed = DOVirtual.DelayedCall(delayBetweenReps, PlaySound);
    }
}
