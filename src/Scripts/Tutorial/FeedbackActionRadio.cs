/*
 * Tap feedback that starts the musical-note particles, plays shortMusicClip if one is set, and
 * stops the particles 9 seconds after the latest tap. Each tap kills the pending stop, so repeated
 * taps extend the effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionRadio : MonoBehaviour, IFeedbackAction {

	public ParticleSystem musicalNotesParticles;
	public AudioClip shortMusicClip;

	private Tween endAudioClipTween;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		
		musicalNotesParticles.Play ();

		if (shortMusicClip != null) {
			GameManager.instance.soundKit.PlayClip (shortMusicClip);
		}

		if (endAudioClipTween != null) {
			endAudioClipTween.Kill ();
		}

		endAudioClipTween = DOVirtual.DelayedCall (9f, () => {
			EndAudioClip();
		});

    }

	void EndAudioClip () {
		musicalNotesParticles.Stop ();
	}

	/// <summary>
	/// Kills the pending stop so it cannot run after this object is gone.
	/// </summary>
	void OnDestroy () {
		if (endAudioClipTween != null) {
			endAudioClipTween.Kill ();
		}
	}

}
