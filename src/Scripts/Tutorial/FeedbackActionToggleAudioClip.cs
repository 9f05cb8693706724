/*
 * Tap feedback that flips between an active and an inactive clip, playing the one for the new
 * state on the SFX channel at volume, looped if playInLoop is set. Clips play only once
 * isGameStarted is set, which happens when the game state reads Playing, checked in OnEnable and
 * on each gameStateChanged event. Before a new clip starts, the loop on the previous source is
 * cleared so it ends after its current pass.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class FeedbackActionToggleAudioClip : MonoBehaviour, IFeedbackAction {

	public AudioClip activeClip;
	public AudioClip inactiveClip;

	public bool activeOnStart;
	private bool isActive;
    private bool isGameStarted;

    public bool playInLoop;
    public float volume;

    private AudioSource source;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		isActive = !isActive;
        PlayAudioClip();
    }

	private void PlayAudioClip () {

        if (source != null)
        {
            source.loop = false;   
        }

        if (isActive) {

            if (activeClip != null && isGameStarted)
            {
                source = GameManager.instance.soundKit.PlayClip(activeClip, SoundKitChannel.SFX_CHANNEL);
                source.volume = volume;
                source.loop = playInLoop;
            }

		} else {

            if (inactiveClip != null && isGameStarted)
            {
                source = GameManager.instance.soundKit.PlayClip(inactiveClip, SoundKitChannel.SFX_CHANNEL);
                source.volume = volume;
                source.loop = playInLoop;
            }

		}

	}

    private void OnEnable()
    {
        OnGameStateChanged();
        // A looping clip restarts each time the component is enabled, and OnDisable stops it.
        if (playInLoop)
        {
            PlayAudioClip();
        }
    }

    private void OnDisable()
    {
        if (playInLoop && source != null)
        {
            source.Stop();
        }
    }

    void OnGameStateChanged () {

        GameState state = GameManager.instance.gameState;

        switch (state) {
            case GameState.Starting:
                break;
            case GameState.Playing:
                isGameStarted = true;
                break;
            case GameState.Ending:
                break;
            default:
                break;
        }

    }

	void Start() {

        GameManager.instance.gameStateChanged += OnGameStateChanged;
		// Sets the initial state without playing anything, so the first tap plays the clip for the
		// opposite of activeOnStart.
		isActive = activeOnStart;

	}

	private void OnDestroy() {
		if (GameManager.instance != null) {
			GameManager.instance.gameStateChanged -= OnGameStateChanged;
		}
	}

}
