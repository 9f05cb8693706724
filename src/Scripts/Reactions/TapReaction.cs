/*
 * Receives clicks and runs every IFeedbackAction component on the same GameObject. Further clicks
 * are ignored until a cooldown of cooldownTime seconds, timed with a DOTween delayed call, has
 * passed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class TapReaction : MonoBehaviour, IPointerClickHandler
{
    public float cooldownTime = 1f;

    private IFeedbackAction[] feedbackActions;
    private bool isPlayingFeedback;

    /// <summary>
    /// Runs all actions at once with no cooldown check, for callers outside the click path.
    /// </summary>
    public void TriggerTapReaction(PointerEventData eventData)
    {
        foreach (IFeedbackAction action in feedbackActions)
        {
            action.PlayFeedbackAction(eventData);
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isPlayingFeedback)
        {
            return;
        }
        // Set before the actions run, so clicks that arrive during them are also ignored.
        isPlayingFeedback = true;
        foreach (IFeedbackAction action in feedbackActions)
        {
            action.PlayFeedbackAction(eventData);
        }

        DOVirtual.DelayedCall(cooldownTime, ()=> EndCooldown());
    }

    private void EndCooldown()
    {
        isPlayingFeedback = false;
    }

    private void Awake()
    {
        // Collected once in Awake; feedback components added later are not included.
        feedbackActions = GetComponents<IFeedbackAction>();
    }

}
