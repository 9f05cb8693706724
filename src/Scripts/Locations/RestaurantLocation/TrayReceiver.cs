/*
 * Accepts only empty restaurant trays and ignores drag-over. On drop, it disposes the tray when
 * the tray is this receiver's interactableToReact.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;

public class TrayReceiver : ReceiverReaction
{
    public override bool CheckReactionConditions(Interactable interactable)
    {
        if (interactable.interactableType == InteractableType.RestaurantTray)
        {
            if (interactable.GetComponent<RestaurantTray>().GetIfIsEmpty())
            {
                return true;
            }

            return false;
        }

        return false;
    }
    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        return false;
    }
    
    public override bool OnDropOver(Interactable interactable)
    {
        // Returns true only after Dispose. A tray without a disposable component is refused with
        // false.
        if (interactable == interactableToReact && interactable.disposable)
        {
            interactable.disposable.Dispose();
            return true;
        }

        return false;
    }
}
