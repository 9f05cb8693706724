/*
 * Before travel, copies the destination's floorNum into the static
 * ElevatorController.selectedFloorNum when the destination has an ElevatorController, and closes
 * the doors of any elevator on the current location.
 */
using UnityEngine;

public class NavigationButtonPreTransitionSetElevatorFloor : NavigationButtonPreTransition {
 private ElevatorController elevatorController;

 public override void BeforeTransitionStarts() {
  if (elevatorController != null) {
   ElevatorController.selectedFloorNum = elevatorController.floorNum;
  }

  ElevatorController previousElevatorController = CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.GetComponent<ElevatorController>();
  if (previousElevatorController != null) {
   previousElevatorController.CloseDoors();
  }
 }

 /// <summary>
 /// Looked up in Start because navigationButton is assigned in the base class's Awake.
 /// </summary>
 void Start() {
  elevatorController = navigationButton.buttonLocation.GetComponent<ElevatorController>();
 }
}
