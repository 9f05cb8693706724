/*
 * Sets the camera's local y from its local x. It runs when OnLocationEntered is called and
 * whenever the sibling LocationNavigationController raises cameraMoving after a scroll.
 */
using UnityEngine;

public class LocationCameraVerticalMovement : MonoBehaviour {
 public float minCameraHorizontalPosition;
 public float verticalPositionOnMin;

 public float maxCameraHorizontalPosition;
 public float verticalPositionOnMax;

 private LocationNavigationController locationNavigationController;

 public void OnLocationEntered() {
  SetVerticalPositionCamera();
 }

 private void SetVerticalPositionCamera() {
  Vector3 destCameraPosition = CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.localPosition;

  // Outside the horizontal range, y is held at the value of the nearer endpoint.
  if (destCameraPosition.x < minCameraHorizontalPosition) {
   destCameraPosition.y = verticalPositionOnMin;
  } else if (destCameraPosition.x > maxCameraHorizontalPosition) {
   destCameraPosition.y = verticalPositionOnMax;
  } else {
   float horizontalDistance = maxCameraHorizontalPosition - minCameraHorizontalPosition;
   float verticalDistance = verticalPositionOnMin - verticalPositionOnMax;

   // Linear interpolation between the endpoints. For example, with min x 0 giving y 2 and max x 4
   // giving y 0, x = 1 gives 2 - 1 * 2 / 4 = 1.5.
   destCameraPosition.y = verticalPositionOnMin - (destCameraPosition.x - minCameraHorizontalPosition) * verticalDistance / horizontalDistance;
  }

  CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.localPosition = destCameraPosition;
 }

 void Awake() {
  locationNavigationController = GetComponent<LocationNavigationController>();
  locationNavigationController.cameraMoving += SetVerticalPositionCamera;
 }
}
