/*
 * Cycles a shared ticket number through the children of screenGroup and shows only the child whose
 * index matches. A tap on either monitor advances the static numTicket, wrapping to 0 at the child
 * count, then refreshes both this monitor and otherMonitor.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

public class TicketMonitor : MonoBehaviour, IFeedbackAction
{
    public static int numTicket;
    public TicketMonitor otherMonitor;
    public Transform screenGroup;

    public void UpdateMonitor()
    {
        for (int i = 0; i < screenGroup.childCount; i++)
        {
            screenGroup.GetChild(i).gameObject.SetActive(numTicket == i);
        }
    }

    void UpdateNumTicket()
    {
        numTicket++;

        if(numTicket >= screenGroup.childCount)
        {
            numTicket = 0;
        }

        UpdateMonitor();

        otherMonitor.UpdateMonitor();
    }

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        UpdateNumTicket();
    }

    void Start()
    {
        UpdateMonitor();
    }
}
