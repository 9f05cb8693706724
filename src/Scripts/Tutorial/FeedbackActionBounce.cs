/*
 * Tap feedback that snaps the target to scaleBounce at once and springs it back to scale 1 with an
 * elastic ease over duration seconds, optionally playing the tap sound and showing tap particles
 * at the pointer position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class FeedbackActionBounce : MonoBehaviour, IFeedbackAction {

    public Transform target;

    public bool playFeedbackSound = true;
    public bool playFeedbackParticle = true;
    public Vector3 scaleBounce = new Vector3(1.2f, 0.8f, 1.2f);
    public float duration = 0.5f;

    void IFeedbackAction.PlayFeedbackAction (PointerEventData eventData) {

        if (playFeedbackSound) {
            GameManager.instance.soundKit.PlayClip (SceneSound.instance.OnTapSound, SoundKitChannel.SFX_CHANNEL);
        }

        if (playFeedbackParticle) {
            EffectsController.instance.ShowTapParticles (eventData.position, false);
        }
       
        target.localScale = scaleBounce;
        target.DOScale(Vector3.one, duration).SetEase(Ease.OutElastic);
    }

}
