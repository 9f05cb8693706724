/*
 * Slides the camera in x to the destination location's camera x, or to an override value clamped
 * to that location's scroll limits.
 */
using DG.Tweening;
using UnityEngine;

public class NavigationButtonTransitionHorizontalMovement : NavigationButtonTransition {
 public bool overrideHorizontalCameraPosition;
 public float overridenHorizontalCameraPosition;

 public override void PlayTransition(TweenCallback onCompleteTransition) {
  Vector3 destCameraPosition = navigationButton.buttonLocation.locationCameraPosition;

  if (overrideHorizontalCameraPosition) {
   float destHorizontalPosition = overridenHorizontalCameraPosition;
   destHorizontalPosition = Mathf.Clamp(destHorizontalPosition, navigationButton.buttonLocation.locationMinScroll, navigationButton.buttonLocation.locationMaxScroll);
   destCameraPosition.x = destHorizontalPosition;
  }

  float moveDistance = Mathf.Abs(CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.localPosition.x - destCameraPosition.x);

  // Below 0.8 units the slide is skipped: the scheduled callback is cancelled, the controller is
  // told to use this x on its next movement, and the chain continues on a zero-delay call.
  if (moveDistance < 0.8f) {
   CancelNextTransition();
   CalviLioKit.Singleton<SceneNavigationController>.instance.UseHorizontalDestinationOnNextMovement(destCameraPosition.x);
   DOVirtual.DelayedCall(0f, onCompleteTransition);
  } else {
   // Duration grows with the square root of the distance and is capped at 0.5 s: 1 unit gives 0.25
   // s, and 4 units or more give 0.5 s.
   float tweenDuration = Mathf.Sqrt(moveDistance) * 0.25f;
   tweenDuration = Mathf.Min(0.5f, tweenDuration);
   CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.DOLocalMoveX(destCameraPosition.x, tweenDuration).SetEase(Ease.InOutSine);
  }
 }
}
