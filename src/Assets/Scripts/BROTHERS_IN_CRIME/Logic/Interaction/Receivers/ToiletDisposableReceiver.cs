using UnityEngine;

public class ToiletDisposableReceiver : ReceiverReaction {
    public ToiletPaperDispenser paperDispenser;
    public RoomToilet roomToilet;

    /// <summary>
    /// Accepts any disposable while nothing is stored and opens the lid straight away;
    /// isAllowedToDispose plays no part here.
    /// </summary>
    public override bool CheckReactionConditions(Interactable interactable) {
        //since interactableToReact is null, this event is applied to all kinds of receivers:
        if (interactableToReact == null && interactable.disposable) {
            //any interactable with a disposable property opens the toilet
            roomToilet.OpenToiletTop();
            return true;
        }
        return false;
    }

    public override void OnDragExit(Interactable interactable) {
        //if this result was the one stored as the receiver's interactable:
        if (interactableToReact == interactable) {
            //only the object that interacted with this receiver should close it
            roomToilet.CloseToiletTop();
            interactableToReact = null;
        }
    }

    public override bool OnDropOver(Interactable interactable) {
        //if this result was the one stored as the receiver's interactable:
        if (interactableToReact == interactable) {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.smokeBurst);
            // Dispose runs all dispose events first; toilet paper is then moved under the
            // dispenser's paper group and the dispenser view refreshed.
            interactable.disposable.Dispose();

            if (interactable.interactableType == InteractableType.ToiletPaper) {
                interactable.transform.SetParent(paperDispenser.paperGroup);
                interactable.transform.localPosition = Vector3.zero;
                paperDispenser.UpdateView();
            }

            // Clearing the stored object lets the next disposable be accepted.
            roomToilet.CloseToiletTop();
            interactableToReact = null;
            return true;
        }
        return false;
    }

    public override void OnDropWithoutReaction(Interactable interactable) {
        //nothing
    }

}
