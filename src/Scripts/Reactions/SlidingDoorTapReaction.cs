/*
 * A tappable sliding door that flips its side between 0 and 1 and reports each slide to its
 * SlidingDoorController. The controller may enable or disable this door's tap collider.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlidingDoorTapReaction : MonoBehaviour, IFeedbackAction
{
    public SlidingDoorController slidingDoorController;
    public Collider tapDetector;
    public int side;

    public void SetTapDetector(bool isEnabled)
    {
        tapDetector.enabled = isEnabled;
    }

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        // Any value other than 0 becomes 0, so side only ever ends up at 0 or 1.
        if (side == 0)
        {
            side = 1;
        }
        else
        {
            side = 0;
        }
        slidingDoorController.OnDoorSlided();
    }

}
