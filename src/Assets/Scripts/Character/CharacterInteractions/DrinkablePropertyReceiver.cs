/*
 * Refills a drinkable container when a DrinkDispenser with content is held over it for half a
 * second. CheckReactionConditions locks onto one dispenser whose type the container supports.
 * OnDragOver then starts a delayed coroutine that plays the dispenser's pour, switches the visible
 * content and refills the container to 100. Dragging away, dropping and finishing the refill all
 * end the reaction and release the dispenser.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DrinkablePropertyReceiver : ReceiverReaction
{
    private DrinkableProperty drinkableProperty;
    private DrinkDispenser dispenser;
    private IEnumerator waitForDispense;
    private bool isWaitingForDispense;
    private Interactable interactable;

    /// <summary>
    /// The parameter is the dragged dispenser; this.interactable is the container this receiver
    /// belongs to.
    /// </summary>
    public override bool CheckReactionConditions(Interactable interactable)
    {
        if (drinkableProperty.drinkContent == null)
            return false;

        // Fuller containers are refused: 75 is too full, while 60 is still accepted.
        if (drinkableProperty.drinkAmount > 60)
            return false;

        // Only one dispenser can be handled at a time.
        if (interactableToReact != null)
            return false;

        // A stored container cannot be refilled.
        if (this.interactable.storable != null && this.interactable.storable.isStored)
            return false;

        DrinkDispenser drinkDispenser = interactable.GetComponent<DrinkDispenser>();
        if (drinkDispenser != null && drinkableProperty.drinkContent.CheckContent(drinkDispenser.dispenserDrinkType))
        {
            dispenser = drinkDispenser;
            interactableToReact = interactable;
            return true;
        }

        return false;
    }

    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        // An empty dispenser (hasContent false) can be held over the container without starting a
        // refill.
        if(interactableToReact == interactable && !isWaitingForDispense && dispenser.hasContent)
        {
            isWaitingForDispense = true;
            waitForDispense = StartReaction();
            StartCoroutine(waitForDispense);
            return true;
        }

        return false;
    }

    public override void OnDragExit(Interactable interactable)
    {
        if (interactable == interactableToReact)
            EndReaction();
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (interactable == interactableToReact)
            EndReaction();

        return false;
    }

    public void EndReaction()
    {
        if (waitForDispense != null)
        {
            StopCoroutine(waitForDispense);
        }

        isWaitingForDispense = false;
        interactableToReact = null;
        dispenser = null;
    }

    private IEnumerator StartReaction()
    {
        yield return new WaitForSeconds(0.5f);

        // The order is pour animation, then content visual, then Refill, which sets the amount and
        // notifies listeners.
        dispenser.ShowServingTransition();
        drinkableProperty.drinkContent.SetContent(dispenser.dispenserDrinkType);

        drinkableProperty.Refill();

        // Releasing the dispenser lets it be accepted again on a later hover.
        EndReaction();
    }

    private void Awake()
    {
        // Looked up in parents, so this receiver can sit on a child object of the container.
        interactable = GetComponentInParent<Interactable>();
        drinkableProperty = GetComponentInParent<DrinkableProperty>();
    }
}
