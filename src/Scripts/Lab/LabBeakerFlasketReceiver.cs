/*
 * Pours a coloured flask into the linked beaker when the flask is dragged over this receiver. The
 * flask plays its pouring motion and the beaker takes the flask's colour number. The remaining
 * callbacks clear the base class's interactableToReact when the same interactable leaves or drops.
 */
using UnityEngine;

public class LabBeakerFlasketReceiver : ReceiverReaction
{
    public LabBeaker beaker;

    /// <summary>
    /// The last flask that poured here, so hovering it again does nothing until a different flask
    /// has poured.
    /// </summary>
    LabFlask labFlask;

    #region ReceiverReaction

    public override bool CheckReactionConditions(Interactable interactable)
    {
        if (interactable.interactableType == InteractableType.LabColoredFlasket) { return true; }

        return false;
    }

    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        if (interactable.interactableType != InteractableType.LabColoredFlasket) { return false; }

        LabFlask flask = interactable.GetComponent<LabFlask>();

        // A hover by the same flask returns false and does not repeat the pour.
        if (flask != null && labFlask != flask)
        {
            labFlask = flask;
            flask.ShowServingAnimation();
            beaker.SetContent(flask.flasketColor);

            return true;
        }
        
        return false;
    }

    public override void OnDragExit(Interactable interactable)
    {
        if (interactable == interactableToReact) { interactableToReact = null; }
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (interactable == interactableToReact) { interactableToReact = null; }

        // Dropping never counts as a reaction; the pour already happened on hover.
        return false;
    }

    public override void OnDropWithoutReaction(Interactable interactable)
    {
        if (interactable == interactableToReact) { interactableToReact = null; }
    }

    #endregion
}
