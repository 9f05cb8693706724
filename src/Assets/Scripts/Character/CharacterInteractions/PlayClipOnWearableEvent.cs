/*
 * Plays one clip when the item is worn and another when it is released, both through the game's
 * sound kit. Either clip can be left unassigned to stay silent.
 */
using UnityEngine;
using CalviLioKit;

public class PlayClipOnWearableEvent : MonoBehaviour, IWearableEvents
{
    public AudioClip onWearedClip;
    public AudioClip onReleasedClip;

    void IWearableEvents.OnReleaseFromWearing(CharacterProperty character)
    {
        if (onReleasedClip != null)
        {
            GameManager.instance.soundKit.PlayClip(onReleasedClip);
        }
    }

    void IWearableEvents.OnWearing(CharacterProperty character)
    {
        if (onWearedClip != null)
        {
            GameManager.instance.soundKit.PlayClip(onWearedClip);
        }
    }
}
