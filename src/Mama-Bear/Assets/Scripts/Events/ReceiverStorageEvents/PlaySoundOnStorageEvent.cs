/*
 * Plays an optional sound-kit clip when the storage on this object stores or releases an
 * interactable; an unset clip plays nothing.
 */
using UnityEngine;
using CalviLioKit;

public class PlaySoundOnStorageEvent : MonoBehaviour, IStorageEvent
{
    public AudioClip onStoredClip;
    public AudioClip onReleasedClip;

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        if (onReleasedClip != null) { GameManager.instance.soundKit.PlayClip(onReleasedClip); }
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        // Stores made during start-up pass isStart true and stay silent.
        if (!isStart)
        {
            if (onStoredClip != null) { GameManager.instance.soundKit.PlayClip(onStoredClip); }
        }
    }
}
