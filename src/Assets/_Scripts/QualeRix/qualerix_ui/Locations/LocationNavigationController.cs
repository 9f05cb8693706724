/*
 * Represents one location: it holds its camera scroll limits, tracks the characters that belong to
 * it, and shows or hides its GameObject as navigation moves between locations. Through the
 * SceneNavigationController singleton's movement events, it hides the back button during travel.
 * Afterwards it hides itself unless it is the current location or listed beside the current one,
 * and it shows the back button on arrival. Drags and edge hovering scroll the camera in x within
 * limits adjusted for screen aspect. Other components listen through the public Action fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class LocationNavigationController : MonoBehaviour {
 [Header("Location Information")]
 public int locationId;

 public float locationCenter;

 private bool isVisible;

 [Header("Back Location Button")]
 public NavigationButton backLocationNavigationButton;

 public Transform transferCharacterBackGroup;
 /// <summary>
 /// Found by name in Awake; stays null if there is no child named Interactables.
 /// </summary>
 public Transform interactablesGroup { get; private set; }

 [Space(8)]
 public bool allowScroll;
 public bool allowRotation;

 [Space(12)]
 [Header("Camera Transform values on Location")]
 public Vector3 locationCameraPosition;
 public Vector3 locationCameraRotation;

 /// <summary>
 /// Base scroll limits, widened or narrowed by screen aspect in Awake.
 /// </summary>
 public float locationMinCameraDistance = -2;
 public float locationMaxCameraDistance = 2;

 public float locationMaxScroll { get; private set; }
 public float locationMinScroll { get; private set; }

 /// <summary>
 /// Created in Awake; holds the characters added here, without duplicates.
 /// </summary>
 public List<CharacterProperty> locationCharacters { get; private set; }

 [Space(12)]
 [Header("Other Visible Locations")]
 public LocationNavigationController[] visibleLocations;

 /// <summary>
 /// A full version may enter any location; otherwise only locations listed in GameUIManager's
 /// freeLocations may be entered.
 /// </summary>
 public bool CheckIfIsAllowedToEnter() {
  if (CalviLioKit.Singleton<GameManager>.instance.appDefinition.isFullVersion) {
   return true;
  }

  for (int i = 0; i < CalviLioKit.Singleton<GameUIManager>.instance.freeLocations.Length; i++) {
   if (CalviLioKit.Singleton<GameUIManager>.instance.freeLocations[i] == this) {
    return true;
   }
  }

  return false;
 }

 public void MoveOnDrag(PointerEventData eventData) {
  if (allowScroll) {
   // Dragging right moves the camera left; a 100-pixel drag scrolls 1 unit.
   float movementDelta = -eventData.delta.x * 0.01f;
   MoveCamera(movementDelta);
  } else if (allowRotation) {
    
  }
 }

 private bool isWaitingToEdgeScroll;
 private bool isInteractableOnEdge;
 private Coroutine edgeScrollCoroutine;

 /// <summary>
 /// The first call only starts a 0.5 s timer. Calls made before it fires do nothing. After that,
 /// each call moves the camera 0.1 units in dir, so scrolling continues only while calls keep
 /// arriving.
 /// </summary>
 public void InteractableIsOnScreenEdge(float dir) {
  if (!isWaitingToEdgeScroll) {
   isWaitingToEdgeScroll = true;
   edgeScrollCoroutine = StartCoroutine(StartEdgeScroll());
  } else if (isInteractableOnEdge && allowScroll) {
   float movementDelta = dir * 0.1f;
   MoveCamera(movementDelta);
  } else if (isInteractableOnEdge && allowRotation) {
   
  }
 }

 /// <summary>
 /// Clears both flags so that the next edge contact waits the half second again.
 /// </summary>
 public void InteractableExitFromScreenEdge() {
  if (edgeScrollCoroutine != null) {
   StopCoroutine(edgeScrollCoroutine);
   edgeScrollCoroutine = null;
  }
  isInteractableOnEdge = false;
  isWaitingToEdgeScroll = false;
 }

 private void MoveCamera(float movementDelta) {
  Vector3 destCameraPosition = CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.localPosition;
  destCameraPosition.x += movementDelta;
  // The clamp keeps the camera inside the aspect-adjusted limits before cameraMoving listeners,
  // such as the vertical camera adjustment, react to the new x.
  destCameraPosition.x = Mathf.Clamp(destCameraPosition.x, locationMinScroll, locationMaxScroll);
  CalviLioKit.Singleton<SceneNavigationController>.instance.cameraTransform.localPosition = destCameraPosition;

  if (cameraMoving != null) {
   cameraMoving();
  }
 }

 private IEnumerator StartEdgeScroll() {
  yield return new WaitForSeconds(0.5f);
  isInteractableOnEdge = true;
 }

 public System.Action locationBecameVisible;
 public System.Action locationEntered;
 public System.Action locationBecameInvisible;
 public System.Action locationExited;
 public System.Action characterJoined;
 public System.Action characterLeft;
 public System.Action cameraMoving;

 /// <summary>
 /// Checks this location's list first, then each visible location's own list, without following
 /// their visible locations in turn.
 /// </summary>
 public bool CheckIfCharacterIsInLocation(CharacterProperty character) {
  if (locationCharacters.Contains(character)) {
   return true;
  }

  foreach (LocationNavigationController location in visibleLocations) {
   if (location.locationCharacters.Contains(character)) {
    return true;
   }
  }

  return false;
 }

 /// <summary>
 /// A captured character keeps its current parent. The list ignores duplicates, and the character's
 /// location reference is set either way.
 /// </summary>
 public void AddCharacterToLocation(CharacterProperty character, bool isCaptured = false) {
  if (!isCaptured) {
   character.transform.SetParent(transform);
  }

  if (!locationCharacters.Contains(character)) {
   locationCharacters.Add(character);
  }

  character.characterLocation = this;
 }

 /// <summary>
 /// Clears the character's location reference even when the character was not in this list.
 /// </summary>
 public void RemoveCharacterFromLocation(CharacterProperty character, bool isCaptured = false) {
  locationCharacters.Remove(character);

  character.characterLocation = null;
 }

 public void EnterLocation() {
  if (locationEntered != null) {
   locationEntered();
  }
 }

 public void ExitLocation() {
  if (locationExited != null) {
   locationExited();
  }
 }

 /// <summary>
 /// Repeated calls do nothing until the location is hidden again. Listeners run before the object
 /// is activated, then RestoreCharacterFromDock is called on each tracked character.
 /// </summary>
 public void SetLocationVisible() {
  if (isVisible) {
   return;
  }

  isVisible = true;

  if (locationBecameVisible != null) {
   locationBecameVisible();
  }
  
  gameObject.SetActive(true);

  foreach (var character in locationCharacters) {
   character.RestoreCharacterFromDock();
  }
 }

 /// <summary>
 /// Listeners run before the object is deactivated.
 /// </summary>
 public void SetLocationInvisible() {
  if (!isVisible) {
   return;
  }

  isVisible = false;

  if (locationBecameInvisible != null) {
   locationBecameInvisible();
  }
  
  gameObject.SetActive(false);
 }

 private void SceneNavigationMovementStarted(float transitionDuration) {
  CalviLioKit.Singleton<GameUIManager>.instance.backLocationButton.gameObject.SetActive(false);
 }

 /// <summary>
 /// Runs in each subscribed location after navigation ends. A visible location that is neither
 /// current nor in the current location's visibleLocations is hidden.
 /// </summary>
 private void SceneNavigationMovementEnded() {
  if (isVisible && CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation != this) {
   //Hide location if isn't a visibleAtSide
   bool wasFoundOnVisibleAtSide = false;

   foreach (var visibleLocation in CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.visibleLocations) {
    if (visibleLocation == this) {
     wasFoundOnVisibleAtSide = true;
    }
   }

   if (!wasFoundOnVisibleAtSide) {
    SetLocationInvisible();
   }
  }

  // The back button reappears only for the location just reached, and only when that location has
  // a back target.
  if (CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation == this
   && backLocationNavigationButton != null) {
   CalviLioKit.Singleton<GameUIManager>.instance.backLocationButton.gameObject.SetActive(true);
  }
 }

 void Awake() {
  interactablesGroup = transform.Find("Interactables");

  // On a 16:9 screen sizeMult is about 1.78, so (1.78 - 2.16) * -1.2 * 2 is about 0.92, and the
  // limits -2 and 2 become about -2.92 and 2.92. An aspect wider than 2.16 narrows the range
  // instead.
  float sizeMult = Screen.width / (float)Screen.height;
  locationMinScroll = locationMinCameraDistance - (sizeMult - 2.16f) * -1.2f * 2f;
  locationMaxScroll = locationMaxCameraDistance + (sizeMult - 2.16f) * -1.2f * 2f;

  locationCharacters = new List<CharacterProperty>();
 }

 /// <summary>
 /// isVisible starts true so that the end-of-frame SetLocationInvisible call passes its guard and
 /// deactivates the location after its first frame.
 /// </summary>
 IEnumerator Start() {
  isVisible = true;
  CalviLioKit.Singleton<SceneNavigationController>.instance.navigationMovementStarted += SceneNavigationMovementStarted;
  CalviLioKit.Singleton<SceneNavigationController>.instance.navigationMovementEnded += SceneNavigationMovementEnded;

  yield return new WaitForEndOfFrame();
  SetLocationInvisible();
 }
}
