/*
 * Handles captor events by playing a clip on capture and release and particles on capture. Sound
 * needs both the caller's playSound flag and allowSound. allowSound turns on the first time the
 * game state is reported as Playing and never turns off again.
 */
using CalviLioKit;
using UnityEngine;

/// <summary>
/// The <see cref="PlayClipOnCharacterCaptured"/> script uses to play audio clips on character capturing and releasing on <see cref="CharacterCaptor"/> script.
/// </summary>
public class PlayClipOnCharacterCaptured : MonoBehaviour, ICharacterCaptorEvents
{
    public AudioClip onCharacterCapturedClip;
    public AudioClip onCharacterReleasedClip;

    public ParticleSystem onCharacterCapturedParticles;

    //Is sound allowed to play
    private bool allowSound;

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }

    /// <summary>
    /// The particles below play even when the sound is suppressed.
    /// </summary>
    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        //Play Pickup Sound
        if (this.onCharacterCapturedClip != null && this.allowSound)
        {
            if (playSound)
            {
                GameManager.instance.soundKit.PlayClip(this.onCharacterCapturedClip);
            }
        }

        //Play Pickup Particles
        if (this.onCharacterCapturedParticles != null)
        {
            this.onCharacterCapturedParticles.Play();
        }
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        //Play Release Sound
        if (this.onCharacterReleasedClip != null && this.allowSound)
        {
            if (playSound)
            {
                GameManager.instance.soundKit.PlayClip(this.onCharacterReleasedClip);
            }
        }
    }

    private void OnGameStateChanged()
    {
        GameState gameState = GameManager.instance.gameState;

        if (gameState != GameState.Playing)
        {
            return;
        }

        this.allowSound = true;
    }

    /// <summary>
    /// Start subscribes without reading the current state, so sound stays off until a later state
    /// change reports Playing.
    /// </summary>
    private void Start()
    {
        this.allowSound = false;

        GameManager.instance.gameStateChanged += this.OnGameStateChanged;
    }

    private void OnDestroy()
    {
        // The guard skips unsubscribing once the GameManager instance is already gone.
        if (GameManager.instance != null)
        {
            GameManager.instance.gameStateChanged -= this.OnGameStateChanged;
        }
    }
}
