/*
 * Animates a flask tipping over and back when it pours. The view tilts 60 degrees and lifts 0.5
 * units in 0.2 s, holds until 0.6 s, then returns to zero in 0.2 s. ServingEnded runs 1 s after
 * the return starts.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class LabFlask : MonoBehaviour
{
    /// <summary>
    /// Colour number that LabBeaker.SetContent uses to index its colours and children.
    /// </summary>
    public int flasketColor;

    Vector3 servingRotation = new Vector3(0, 0, 60);
    Vector3 servingPosition = new Vector3(0, 0.5f, 0);

    Interactable interactable;

    Tween servingTweener;
    Tween positionTweener;

    bool isServing;

    public void ShowServingAnimation()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.liquidRefill, SoundKitChannel.SFX_CHANNEL);
        
        // Kills running tweens first so a new pour does not fight an unfinished one on the same
        // transform.
        if (servingTweener != null)
        {
            servingTweener.Kill();
            servingTweener = null;
        }

        if (positionTweener != null)
        {
            positionTweener.Kill();
            positionTweener = null;
        }
        
        servingTweener = interactable.view.transform.DOLocalRotate(servingRotation, 0.2f);
        positionTweener = interactable.view.transform.DOLocalMove(servingPosition, 0.2f);

        // The delay counts from the start of the tilt, so the pose holds for about 0.4 s.
        DOVirtual.DelayedCall(0.6f, EndWateringTransition);
    }

    void EndWateringTransition()
    {
        if (servingTweener != null)
        {
            servingTweener.Kill();
            servingTweener = null;
        }

        if (positionTweener != null)
        {
            positionTweener.Kill();
            positionTweener = null;
        }

        servingTweener = interactable.view.transform.DOLocalRotate(Vector3.zero, 0.2f);
        positionTweener = interactable.view.transform.DOLocalMove(Vector3.zero, 0.2f);

        DOVirtual.DelayedCall(1, ServingEnded);
    }

    void ServingEnded()
    {
        isServing = false;
    }

    void Awake()
    {
        // Needed before any pour, since both transitions move interactable.view.
        interactable = GetComponent<Interactable>();
    }
}
