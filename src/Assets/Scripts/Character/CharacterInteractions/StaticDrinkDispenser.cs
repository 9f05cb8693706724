/*
 * A fixed dispenser that refills a drinkable container held over it for half a second.
 * CheckReactionConditions accepts a container with at most 60 units whose content supports this
 * dispenser's type. OnDragOver then starts a delayed coroutine that fires OnDispenseStarted on
 * sibling listeners, switches the visible content, refills the container and stops. Every stop,
 * whether from finishing, dragging away or dropping, clears the target and fires OnDispenseEnded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticDrinkDispenser : ReceiverReaction
{
    public DrinkType dispenserDrinkType;

    private IDrinkDispenserEvent[] drinkDispenserEvents;

    private IEnumerator waitForDispensing;
    private bool isWaitingToDispense;

    public override bool CheckReactionConditions(Interactable interactable)
    {
        // Items without a drinkable component are rejected first.
        if (!interactable.drinkable)
            return false;

        // Example: 61 units is refused, while 60 is accepted.
        if (interactable.drinkable.drinkAmount > 60)
            return false;

        if (interactable.drinkable.drinkContent == null)
            return false;

        if (interactable.drinkable.drinkContent.CheckContent(dispenserDrinkType))
        {
            interactableToReact = interactable;
            return true;
        }

        return false;
    }

    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        // The flag keeps repeated drag-over calls from starting more coroutines.
        if (interactableToReact == interactable && !isWaitingToDispense)
        {
            isWaitingToDispense = true;
            waitForDispensing = StartDispenser();
            StartCoroutine(waitForDispensing);
            return true;
        }

        return false;
    }

    public override void OnDragExit(Interactable interactable)
    {
        if (interactable == interactableToReact)
            StopDispenser();
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (interactable == interactableToReact)
            StopDispenser();

        return false;
    }

    private IEnumerator StartDispenser()
    {
        yield return new WaitForSeconds(0.5f);

        foreach (IDrinkDispenserEvent drinkDispenserEvent in drinkDispenserEvents)
        {
            drinkDispenserEvent.OnDispenseStarted();
        }

        // interactableToReact is still set here because only StopDispenser clears it.
        interactableToReact.drinkable.drinkContent.SetContent(dispenserDrinkType);
        interactableToReact.drinkable.Refill();
        StopDispenser();
    }

    private void StopDispenser()
    {
        if (waitForDispensing != null)
        {
            StopCoroutine(waitForDispensing);
        }

        isWaitingToDispense = false;
        interactableToReact = null;

        // Ended fires even when the delay was cancelled before Started fired, so a listener can
        // get Ended on its own.
        foreach (IDrinkDispenserEvent drinkDispenserEvent in drinkDispenserEvents)
        {
            drinkDispenserEvent.OnDispenseEnded();
        }
    }

    private void Awake()
    {
        drinkDispenserEvents = GetComponents<IDrinkDispenserEvent>();
    }
}
