/*
 * Starts the clip on the SFX channel when a touch starts, looping it if playInLoop is set, and
 * stops that same source when the touch ends.
 */
using UnityEngine;
using CalviLioKit;
using UnityEngine.EventSystems;

public class PlaySoundOnTouchEvent : TouchEvent
{
    public AudioClip clip;
    public bool playInLoop;
    private AudioSource source;

    public override bool OnTouchStarted(PointerEventData eventData)
    {
        source = GameManager.instance.soundKit.PlayClip(clip, SoundKitChannel.SFX_CHANNEL);
        source.loop = playInLoop;
        return false;
    }

    public override bool OnTouchEnded(PointerEventData eventData)
    {
        if (source != null)
        {
            source.Stop();
            // Clearing the reference makes a repeated touch end a no-op.
            source.loop = false;
            source = null;
        }
        
        return false;
    }
}
