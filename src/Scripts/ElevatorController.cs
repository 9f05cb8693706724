/*
 * Runs the elevator at one floor, whose LocationNavigationController sits on the same object. When
 * scene navigation starts, the lit button marker jumps to the selected floor's button. When it
 * ends at this floor, the ElevatorContent and its passengers are moved here, and if
 * lastElevatorFloor names another floor, a sound plays, the content is reset and the doors open. A
 * location becoming visible snaps the doors shut first when the elevator was last elsewhere.
 */
using CalviLioKit;
using UnityEngine;
using DG.Tweening;

public class ElevatorController : MonoBehaviour
{
    [Space(12)]
    [Header("Elevator Doors")]
    public Transform leftDoor;

    public Transform rightDoor;

    [Space(12)]
    [Header("Elevator Content")]
    public ElevatorContent elevatorContent;

    [Space(12)]
    [Header("Elevator Buttons")]
    public int floorNum;
    public Transform elevatorOnButton;
    public GameObject[] elevatorOffButtons;
    /// <summary>
    /// Static, so every controller reads the same selected floor; it must index a valid entry of
    /// elevatorOffButtons.
    /// </summary>
    public static int selectedFloorNum = 0;

    private LocationNavigationController locationController;

    public void OpenDoors()
    {
        // The doors slide 1.77 units apart over 0.7 seconds; CloseDoors tweens both back to x = 0.
        leftDoor.DOLocalMoveX(-1.77f, 0.7f).SetEase(Ease.InOutQuint);
        rightDoor.DOLocalMoveX(1.77f, 0.7f).SetEase(Ease.InOutQuint);
    }

    public void CloseDoors()
    {
        leftDoor.DOLocalMoveX(0f, 0.7f).SetEase(Ease.InOutQuint);
        rightDoor.DOLocalMoveX(0f, 0.7f).SetEase(Ease.InOutQuint);
    }
    
    private void NavigationMovementStarted(float transitionDuration)
    {
        elevatorOnButton.localPosition = elevatorOffButtons[selectedFloorNum].transform.localPosition;
    }

    private void NavigationMovementEnded()
    {
        if (Singleton<SceneNavigationController>.instance.actualLocation == locationController)
        {
            elevatorContent.SetElevatorInLocation(locationController, leftDoor.parent);

            // the animation is shown only once
            if (elevatorContent.lastElevatorFloor != locationController && Singleton<SceneNavigationController>.instance.actualLocation == locationController)
            {
                // play sound / animatie / open-close elevator
                PlayOnFloorSound();
                elevatorContent.ResetElevatorPosition();
                OpenDoors();
                // Recording this floor stops the arrival sequence from replaying on later
                // movements that end here.
                elevatorContent.lastElevatorFloor = locationController;
            }
        }
    }
    
    private void LocationBecameVisible()
    {
        if (elevatorContent.lastElevatorFloor != locationController)
        {
            // Only x is reset, so the doors close in place without the tween and keep their height
            // and depth.
            leftDoor.localPosition = new Vector3(0, leftDoor.localPosition.y, leftDoor.localPosition.z);
            rightDoor.localPosition = new Vector3(0, rightDoor.localPosition.y, rightDoor.localPosition.z);
        }
    }

    private void LocationEntered()
    {
    }

    private void PlayOnFloorSound()
    {
        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.elevatorOnFloor);
    }

    void Awake()
    {
        // Needs the SceneNavigationController singleton to exist by Awake, since the navigation
        // events are subscribed here.
        locationController = GetComponent<LocationNavigationController>();

        Singleton<SceneNavigationController>.instance.navigationMovementStarted += NavigationMovementStarted;
        Singleton<SceneNavigationController>.instance.navigationMovementEnded += NavigationMovementEnded;
        locationController.locationBecameVisible += LocationBecameVisible;
        locationController.locationEntered += LocationEntered;
    }
}
