/*
 * When a character is captured, drops whatever it holds in either hand at this captor's release
 * points. Only the capture event does anything; the other captor events are empty. Each held item
 * is released from wearing and moved into the current location's interactables group. It then gets
 * its drop scale and rotation, is placed at the release point and is marked with smoke particles.
 */
using UnityEngine;
using CalviLioKit;

public class ReleaseWearableWhenCapturedEvent : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform leftHandReleasePosition;
    public Transform rightHandReleasePosition;

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        
    }

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        if (interactable.character != null)
        {
            // A hand is skipped when it is empty or when no release point is set for that side.
            if(interactable.character.leftHandInteractable != null && leftHandReleasePosition != null)
            {
                ReleaseWearable(leftHandReleasePosition.position, interactable.character.leftHandInteractable);
            }

            if (interactable.character.rightHandInteractable != null && rightHandReleasePosition != null)
            {
                ReleaseWearable(rightHandReleasePosition.position, interactable.character.rightHandInteractable);
            }
        }
    }

    private void ReleaseWearable(Vector3 position, WearableProperty wearable)
    {
        // ReleaseFromWearing runs without force here, so this method sets the drop pose itself.
        wearable.ReleaseFromWearing();
        wearable.interactable.transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup);
        wearable.interactable.view.transform.localScale = wearable.interactable.scaleOnDrop;
        wearable.interactable.view.transform.localRotation = Quaternion.Euler(wearable.interactable.rotationOnDrop);
        wearable.interactable.transform.position = position;

        // The particles take a screen position, so the world point is projected through the main
        // camera.
        EffectsController.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(position));
    }
}
