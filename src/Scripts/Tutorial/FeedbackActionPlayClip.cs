/*
 * Tap feedback that, after delay seconds, plays the next clip in clips on the SFX channel, cycling
 * through the array in order and wrapping to the first clip after the last.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class FeedbackActionPlayClip : MonoBehaviour, IFeedbackAction {

    public AudioClip[] clips;
    public float delay;

    private int clipNum;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        DOVirtual.DelayedCall(delay, () =>
        {
            PlayClip();
        });
    }

    void PlayClip(){
        GameManager.instance.soundKit.PlayClip(clips[clipNum], SoundKitChannel.SFX_CHANNEL);

        clipNum++;

        if (clipNum >= clips.Length) {
            clipNum = 0;
        }

    }

}
