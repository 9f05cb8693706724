/*
 * Dispenses tickets kept as children of ticketGroup, one per tap, and shows screenOn while any
 * remain and screenOff when none do. Start hides every child. A tap reveals the last child and
 * slides it out of the dispenser, and isBusy blocks further taps until OnTicketRemoved is called.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class TicketDispenser : MonoBehaviour, IFeedbackAction
{
    public Transform ticketGroup;
    public GameObject screenOn;
    public GameObject screenOff;
    /// <summary>
    /// Set by a tap and cleared only in OnTicketRemoved, so a second tap before the dispensed
    /// ticket leaves the group does nothing.
    /// </summary>
    bool isBusy = false;

    public void OnTicketAdded()
    {
        UpdateScreen();
    }

    public void OnTicketRemoved()
    {
        isBusy = false;
        UpdateScreen();
    }

    void UpdateScreen()
    {
        bool off = ticketGroup.childCount <= 0;

        screenOn.SetActive(!off);
        screenOff.SetActive(off);
    }

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        if(ticketGroup.childCount > 0 && !isBusy)
        {
            isBusy = true;
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.ticketDispenserOnTap, SoundKitChannel.SFX_CHANNEL);
            EffectsController.instance.ShowTapParticles(eventData.position, false);
            
            // Takes the last child, so with three tickets it takes index 2.
            Interactable ticket = ticketGroup.GetChild(ticketGroup.childCount - 1).GetComponent<Interactable>();

            ticket.transform.localScale = Vector3.one;
            ticket.transform.localPosition = Vector3.zero;
            ticket.transform.localRotation = Quaternion.identity;
            ticket.view.transform.localRotation = Quaternion.Euler(45, 0, 0);
            // Kinematic with gravity off, so only the tween moves the ticket. The completion
            // callback turns kinematic off again but leaves gravity off.
            ticket.GetComponent<Rigidbody>().isKinematic = true;
            ticket.GetComponent<Rigidbody>().useGravity = false;
            ticket.gameObject.SetActive(true);
            ticket.SetBusy(true);
            ticket.gameObject.GetComponent<Ticket>().isOnTicketDispenser = true;

            ticket.transform.DOLocalMove(new Vector3(0, -0.26f, -0.26f), 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                ticket.GetComponent<Rigidbody>().isKinematic = false;
                ticket.SetBusy(false);
            });
        }
    }

    void Start()
    {
        // Deactive Group
        for(int i =0; i < ticketGroup.childCount; i++)
        {
            ticketGroup.GetChild(i).gameObject.SetActive(false);
        }
    }
}
