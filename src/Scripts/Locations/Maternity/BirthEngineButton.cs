/*
 * Relays a tap on the machine's button to birthEngine.ButtonPressed, which runs the whole cycle.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class BirthEngineButton : MonoBehaviour, IFeedbackAction
{
    public BirthEngine birthEngine;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        birthEngine.ButtonPressed();
    }
}
