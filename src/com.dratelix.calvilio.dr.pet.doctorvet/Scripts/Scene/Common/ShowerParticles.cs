/*
 * Runs shower particles and a looping running-water sound while a character is over or captured by
 * the shower, and stops both when it leaves or is released. The four captor events set
 * isCharacterOnShower and the particle state. UpdateRunningWaterSound then starts or stops the
 * loop, and isPlayingSound stops a second start from layering another source.
 */
using DG.Tweening;
using UnityEngine;

public class ShowerParticles : MonoBehaviour, ICharacterCaptorEvents
{
    public ParticleSystem particles;

    public AudioClip runningWaterClip;

    private AudioSource waterSource;

    private bool isCharacterOnShower;

    private bool isPlayingSound;

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        particles.Stop();
        isCharacterOnShower = false;
        UpdateRunningWaterSound();
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        particles.Play();
        isCharacterOnShower = true;
        UpdateRunningWaterSound();
    }

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        particles.Play();
        isCharacterOnShower = true;
        UpdateRunningWaterSound();
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        particles.Stop();
        isCharacterOnShower = false;
        UpdateRunningWaterSound();
    }

    private void UpdateRunningWaterSound()
    {
        // Drag-over followed by capture calls this twice with the flag set; isPlayingSound makes
        // the second call do nothing.
        if (isCharacterOnShower && !isPlayingSound)
        {
            waterSource = CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(runningWaterClip);
            waterSource.loop = true;
            isPlayingSound = true;
        }
        else if (!isCharacterOnShower && waterSource != null)
        {
            waterSource.loop = false;
            waterSource.Stop();
            isPlayingSound = false;
        }
    }

    private void Start()
    {
        // Keeps the shower off until the first drag-over or capture.
        particles.Stop();
    }

    private void OnEnable()
    {
        // Re-enabling while a character is still on the shower restarts the loop that OnDisable
        // stopped, since isCharacterOnShower survives the disable.
        UpdateRunningWaterSound();
    }

    private void OnDisable()
    {
        if (waterSource != null && isPlayingSound)
        {
            waterSource.loop = false;
            waterSource.Stop();
            isPlayingSound = false;
        }
    }
}
