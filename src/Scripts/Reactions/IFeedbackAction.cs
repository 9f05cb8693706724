/*
 * Lets a component answer a pointer event with its feedback action.
 */
using UnityEngine.EventSystems;

public interface IFeedbackAction {
    void PlayFeedbackAction(PointerEventData eventData);
}
