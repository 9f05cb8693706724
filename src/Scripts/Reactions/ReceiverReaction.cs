using UnityEngine;

/// <summary>
/// Base class with no-op defaults. Subclasses override the checks to accept a reaction, because the
/// defaults return false.
/// </summary>
public abstract class ReceiverReaction : MonoBehaviour
{
    protected Interactable interactableToReact;

    public virtual bool CheckReactionConditions(Interactable interactable)
    {
        return false; // Default behaviour, you should override this method either to accept or to reject the reaction's playback.
    }

    public virtual void SetInteractableToReact(Interactable interactable)
    {
        interactableToReact = interactable;
    }

    /// <summary>
    /// The flag tells the reaction that another receiver already holds the interactable.
    /// </summary>
    public virtual bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        return false; // Default behaviour, you should override this method either to accept or to reject the reaction's playback.
    }

    public virtual void OnDragExit(Interactable interactable)
    {
    }

    public virtual bool OnDropOver(Interactable interactable)
    {
        return false; // Default behaviour, you should override this method either to accept or to reject the reaction's playback.
    }

    public virtual void OnDropWithoutReaction(Interactable interactable)
    {
    }

}
