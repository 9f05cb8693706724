/*
 * Moves a height measure to a Y set by the age of the captured character. Release and drag events
 * do nothing, so the measure stays at the last height.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class KidsHeighter : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform heighterMeasure;

    private Tween heighterTween;

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        
    }

    /// <summary>
    /// Adult goes to 1.2, teen to 0.6 and kid to 0.3. Any other age leaves the height at 0.
    /// </summary>
    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        CancelTween();

        var height = 0f;

        if (interactable.character.characterAge == CharacterAge.Adult)
        {
            height = 1.2f;
        }
        else if(interactable.character.characterAge == CharacterAge.Teen)
        {
            height = 0.6f;
        }
        else if(interactable.character.characterAge == CharacterAge.Kid)
        {
            height = 0.3f;
        }

        // A height of 0 uses a slower 0.5 s bounce. The three ages use a 0.3 s move with the
        // default ease.
        if (height == 0)
        {
            heighterTween = heighterMeasure.DOLocalMoveY(height, 0.5f).SetEase(Ease.OutBounce);
        }
        else
        {
            heighterTween = heighterMeasure.DOLocalMoveY(height, 0.3f);
        }
    }
    /// <summary>
    /// Killing the last tween first keeps two moves from fighting over the measure.
    /// </summary>
    private void CancelTween()
    {
        if (heighterTween != null)
        {
            heighterTween.Kill();
        }
    }
}
