/*
 * Forwards each drag event to the assigned controller's MoveOnDrag so that dragging scrolls the
 * camera; begin and end drag need no handling.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LocationNavigationTouch : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
 public LocationNavigationController locationNavigationController;

 void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
  
 }

 void IEndDragHandler.OnEndDrag(PointerEventData eventData) {

 }

 void IDragHandler.OnDrag(PointerEventData eventData) {
  locationNavigationController.MoveOnDrag(eventData);
 }

 /// <summary>
 /// Only logs a red warning when the reference is missing; later drags would then hit a null
 /// reference.
 /// </summary>
 void Start() {
  if (locationNavigationController == null) {
   Debug.Log("<color=red>Navigation Touch doesn't have LocationNavigationController reference</color>");
  }
 }
}
