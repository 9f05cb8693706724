/*
 * Swaps a bread slice between plain, apricot-jam and strawberry-jam views when a jam interactable
 * is dragged over it, with success particles and a slime sound on each change.
 * CheckReactionConditions admits only the two jam types. OnDragOver applies the jam and stores it
 * in lastJamType, so dragging the same jam over again does nothing. The exit and drop callbacks
 * only clear interactableToReact when it matches, and OnEnable puts the slice back to plain bread.
 */
using DG.Tweening;
using UnityEngine;

// script to react after dropping jam object on bread object
public class BreadSliceReceiver : ReceiverReaction
{
    public GameObject breadView;
    public GameObject breadApricotView;
    public GameObject breadStrawberryView;

    /// <summary>
    /// None means plain bread. Switching jams still works: apricot then strawberry gives two
    /// changes, but apricot twice gives only one.
    /// </summary>
    private InteractableType lastJamType = InteractableType.None; // last applied jam type

    public override bool CheckReactionConditions(Interactable interactable)
    {
        //check interactable type
        if (interactable.interactableType == InteractableType.JamApricot ||
            interactable.interactableType == InteractableType.JamStrawberry)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns true only when the view actually changed. Example: apricot over plain bread returns
    /// true; apricot again returns false at the first check; strawberry after that returns true.
    /// </summary>
    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        // don't override the same position
        if (lastJamType == interactable.interactableType)
            return false;

        // set apricot jam view
        if (interactable.interactableType == InteractableType.JamApricot)
        {
            // Particles are placed at the slice's screen position, converted through Camera.main.
            PlayToddlersKit.Singleton<EffectsController>.instance.ShowSuccessParticles(Camera.main.WorldToScreenPoint(transform.position), false); // show particles

            PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.slime);

            // Exactly one of the three views is left active in each branch.
            breadView.SetActive(false);
            breadApricotView.SetActive(true);
            breadStrawberryView.SetActive(false);

            lastJamType = interactable.interactableType; // record new jam type

            return true;
        }
        // set strawberry jam view
        else if (interactable.interactableType == InteractableType.JamStrawberry)
        {
            PlayToddlersKit.Singleton<EffectsController>.instance.ShowSuccessParticles(Camera.main.WorldToScreenPoint(transform.position), false); // show particles

            PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.slime);

            breadView.SetActive(false);
            breadApricotView.SetActive(false);
            breadStrawberryView.SetActive(true);

            lastJamType = interactable.interactableType; // record new jam type

            return true;
        }
        else
            return false;

    }

    public override void OnDragExit(Interactable interactable)
    {
        if (interactableToReact == interactable)
            SetInteractableToReact(null);
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (interactableToReact == interactable)
            SetInteractableToReact(null);

        // A drop never triggers a reaction here; the jam was already applied during the drag.
        return false;
    }

    public override void OnDropWithoutReaction(Interactable interactable)
    {
        if (interactableToReact == interactable)
            SetInteractableToReact(null);
    }

    /// <summary>
    /// Runs each time the object is enabled, so a re-shown slice starts plain and accepts either
    /// jam again.
    /// </summary>
    void OnEnable()
    {
        breadView.SetActive(true);
        breadApricotView.SetActive(false);
        breadStrawberryView.SetActive(false);
        lastJamType = InteractableType.None;
    }
}
