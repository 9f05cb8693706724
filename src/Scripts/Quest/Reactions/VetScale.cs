/*
 * Lowers the scale lid to local Y 0.22 over 0.5 s on capture, with a sound if playSound is set,
 * and raises it to 0.27 on release. scaleTween keeps the current lid tween, which is killed before
 * a new one starts.
 */
using UnityEngine;
using DG.Tweening;

public class VetScale : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform scaleLid;

    private Tween scaleTween;

    public void OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        if(scaleTween != null)
            scaleTween.Kill(false);

        // Killing the old tween first keeps a quick capture-release pair from driving the lid with
        // two tweens at once.
        scaleTween = scaleLid.DOLocalMoveY(0.22f, 0.5f);

        if (playSound)
        {
            PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.scaleLid);
        }
    }

    public void OnCharacterReleased(Interactable interactable, bool playSound)
    {
        if (scaleTween != null)
            scaleTween.Kill(false);

        scaleTween = scaleLid.DOLocalMoveY(0.27f, 0.5f);
    }

    public void OnDragCharacterExit(Interactable interactable)
    {
        
    }

    public void OnDragCharacterOver(Interactable interactable)
    {
        
    }
}
