//Add this script to Receiver containing an image you want to react to interactions
public class FruitPlatterReactionReceiver : ReceiverReaction
{
    public override bool CheckReactionConditions(Interactable interactable)
    {
        // Only a disposable fruit is accepted, and only while no other interactable is pending
        // here.
        if (interactableToReact == null && interactable.disposable && interactable.interactableType == InteractableType.Fruit)
            return true;
        else
            return false;
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (interactableToReact == interactable)
        {
            PlayToddlersKit.Singleton<EffectsController>.instance.ShowSmokeParticles(transform.position, true); // show smoke particles

            // Disposes the fruit and frees the slot, so the next fruit can pass the condition
            // check.
            interactable.disposable.Dispose();
            interactableToReact = null;

            return true;
        }

        return false;
    }
}
