/*
 * Coordinates two sliding doors, each at side 0 or 1. After any slide it decides which door stays
 * tappable, plays the optional clip, and turns on the colliders of the storages behind the doors
 * only when both doors sit on the same side.
 */
using UnityEngine;
using CalviLioKit;

public class SlidingDoorController : MonoBehaviour
{
    public int controllerSide;
    public SlidingDoorTapReaction leftDoor, rightDoor;
    public GameObject[] leftStorages, rightStorages;

    // Audio
    public AudioClip onDoorSlidedClip;

    public void OnDoorSlided()
    {
        // The door on controllerSide always stays tappable; the other door can be tapped only
        // while the doors are on different sides.
        if (controllerSide == 0)
        {
            leftDoor.SetTapDetector(true);
            rightDoor.SetTapDetector(leftDoor.side != rightDoor.side);
        }
        else
        {
            leftDoor.SetTapDetector((leftDoor.side != rightDoor.side));
            rightDoor.SetTapDetector(true);
        }

        if (onDoorSlidedClip != null)
        {
            GameManager.instance.soundKit.PlayClip(onDoorSlidedClip);
        }

        // Left storages open only with both doors at side 1 and right storages only with both at
        // side 0; mixed sides close both groups.
        SetCollidersState(leftStorages, leftDoor.side == 1 && rightDoor.side == 1);
        SetCollidersState(rightStorages, leftDoor.side == 0 && rightDoor.side == 0);
    }

    private void SetCollidersState(GameObject[] targetStorages, bool isColliderActive)
    {
        foreach (GameObject anObject in targetStorages)
        {
            Collider[] colliders = anObject.GetComponentsInChildren<Collider>();
            foreach (Collider aCollider in colliders)
            {
                aCollider.enabled = isColliderActive;
            }
        }
    }

    private void Start()
    {
        // All storage colliders start off, whatever side the doors begin on, until the first
        // slide.
        SetCollidersState(leftStorages, false);
        SetCollidersState(rightStorages, false);
    }

}
