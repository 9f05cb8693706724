/*
 * Tilts a chair open while a character is dragged over it and lets it back down when the drag
 * leaves. Capture and release do nothing. The three part tweens are kept so that each new motion
 * first kills the old ones.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class DoctorsOfficeAutoChair : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform chairBottom;
    public Transform chairTop;
    public Transform chairLeg;

    /// <summary>
    /// Keeps repeated drag-over events from restarting the open animation. It is cleared only when
    /// the drag exits.
    /// </summary>
    private bool isAnimating;

    private Tween transitionTween1;
    private Tween transitionTween2;
    private Tween transitionTween3;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        isAnimating = false;
        AnimateExit();
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        AnimateOver();
    }

    /// <summary>
    /// Kills all three part tweens so the chair never gets two rotations on the same part at once.
    /// </summary>
    private void CancelTween()
    {
        if (transitionTween1 != null)
        {
            transitionTween1.Kill();
        }

        if (transitionTween2 != null)
        {
            transitionTween2.Kill();
        }

        if (transitionTween3 != null)
        {
            transitionTween3.Kill();
        }
    }

    private void AnimateOver()
    {
        if(isAnimating == false)
        {
            isAnimating = true;

            CancelTween();
            // The leg moves first, and the seat and back follow after 0.17 s. The back uses
            // OutBack, so it overshoots a little.
            transitionTween1 = chairLeg.DOLocalRotate(new Vector3(-25, 0, 0), 0.3f);
            transitionTween2 = chairBottom.DOLocalRotate(new Vector3(20, 0, 0), 0.3f).SetDelay(0.17f);
            transitionTween3 = chairTop.DOLocalRotate(new Vector3(65, 0, 0), 0.3f).SetDelay(0.17f).SetEase(Ease.OutBack);
        }
    }

    private void AnimateExit()
    {
        // The order is reversed when closing: seat and back move at once and the leg follows after
        // 0.17 s. The back returns to 30 degrees, not to zero.
        CancelTween();

        transitionTween1 = chairLeg.DOLocalRotate(Vector3.zero, 0.3f).SetDelay(0.17f);
        transitionTween2 = chairBottom.DOLocalRotate(Vector3.zero, 0.3f);
        transitionTween3 = chairTop.DOLocalRotate(new Vector3(30, 0, 0), 0.3f);
    }
}
