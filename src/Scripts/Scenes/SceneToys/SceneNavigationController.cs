using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CalviLioKit;

/// <summary>
/// This singleton class manages the logic when "navigating" between differents locations.
/// </summary>
public class SceneNavigationController : Singleton<SceneNavigationController> {

	[Space(12f)] [Header("Camera References")]
	public Transform cameraTransform;

	[Space(12f)] [Header("Starting Conditions")]
	public LocationNavigationController startingLocation;

	[Space(12f)] [Header("Scene Common Group")]
	public SceneCommonGroup sceneCommonGroup;

	[Space(12f)] [Header("Back To Location Detector")]
	public Transform backToLocationGlobalDetector;

	/// <summary>
	/// Fired in this order: started from NavigationMovementStart, camera moving from
	/// NavigationMovementEnd before the camera tween, ended when the tween completes.
	/// </summary>
	public System.Action<float> navigationMovementStarted;
	public System.Action navigationMovementCameraMoving;
	public System.Action navigationMovementEnded;

	private Transform backToLocationDetector;

	private bool useHorizontalDestination;
	private float horizontalDestination;

	public LocationNavigationController previousLocation {
		get;
		private set;
	}

	public LocationNavigationController actualLocation {
		get;
		private set;
	}

	public LocationNavigationController nextLocation {
		get;
		private set;
	}

	public bool isNavigating {
		get;
		private set;
	}

	/// <summary>
	/// Starts to move the camera towards the nextLocation transition.
	/// </summary>
	public void NavigationMovementStart(LocationNavigationController nextLocation, float transitionsDuration = 0f) {

		// Input stays off for the whole move and is restored only in ActualLocationEntered.
		GameDelegate.instance.touchRaycaster.enabled = false;
		GameDelegate.instance.touchRaycaster2D.enabled = false;
		GameDelegate.instance.allowDrag = false;

		//If there is a back to location detector & an actual transfer character location
		if (backToLocationDetector != null && actualLocation.transferCharacterBackGroup != null) {
			
			//Assign the detector again to menage navigation
			backToLocationDetector.SetParent(actualLocation.transferCharacterBackGroup);
			backToLocationDetector.localPosition = Vector3.zero;
			backToLocationDetector.localRotation = Quaternion.identity;

			// The detector lent by the location being left has just been returned. Clearing the
			// reference lets the next NavigationMovementEnd borrow the detector of the location
			// being entered.
			backToLocationDetector = null;

		}

		//Exit the actual Navigation Location
		actualLocation.ExitLocation ();

		//Assign the destination location
		this.nextLocation = nextLocation;

		//Set the isNavigating flag
		isNavigating = true;

		//Notify the observers
		if (navigationMovementStarted != null) {
			navigationMovementStarted (transitionsDuration);
		}

		GameUIManager.instance.HideBackLocationButton ();

		//Close the Character Selection Dock
		GameUIManager.instance.characterSelectionDock.slider.CloseDock(false);

	}

	/// <summary>
	/// Finishs to move the camera towards the nextLocation transition.
	/// </summary>
	public void NavigationMovementEnd() {

		// nextLocation must have been set by NavigationMovementStart; otherwise actualLocation
		// becomes null.
		previousLocation = actualLocation;
		actualLocation = nextLocation;
		nextLocation = null;

		//Notify the observers
		if (navigationMovementCameraMoving != null) {
			// Fires before the new location is entered and before the camera tween starts, so the
			// common group moves alongside the camera.
			navigationMovementCameraMoving ();
		}

		EnterInActualLocation ();

		//Move the camera
		Vector3 cameraDestination;
		Vector3 cameraOriginalPosition = cameraTransform.localPosition;
		// Y and Z come from the location. X stays at the camera's current X unless a horizontal
		// destination was requested.
		Vector3 cameraLocationPosition = new Vector3(cameraOriginalPosition.x, actualLocation.locationCameraPosition.y, actualLocation.locationCameraPosition.z);

		// Only the X component of the location rotation is applied.
		Vector3 cameraForwardRotation = new Vector3 (actualLocation.locationCameraRotation.x, 0f, 0f);
		Vector3 cameraSideRotation = new Vector3 (0f, actualLocation.locationCameraRotation.y, 0f);

		if (useHorizontalDestination) {

			// The requested horizontal destination applies to one movement only.
			useHorizontalDestination = false;
			cameraDestination = cameraLocationPosition;
			cameraDestination.x = horizontalDestination;

		} else {
			cameraDestination = cameraLocationPosition;
		}

		// With a scroll range of 0 to 10, a requested X of 14 ends at 10.
		float cameraFinalHorizontalDestination = Mathf.Clamp (cameraDestination.x, actualLocation.locationMinScroll, actualLocation.locationMaxScroll);

		cameraDestination.x = cameraFinalHorizontalDestination;
		// ActualLocationEntered runs when this 1 s move completes.
		cameraTransform.DOLocalMove (cameraDestination, 1f).SetEase(Ease.InOutQuad).OnComplete(ActualLocationEntered);
		cameraTransform.DOLocalRotate (cameraForwardRotation, 1f).SetEase(Ease.InOutQuad);

		//Set the new Back To Location Detector parameters
		if (actualLocation.transferCharacterBackGroup != null) {
			// The new location must have a TransferCharacterToLocation child. It is moved under
			// the global detector with a zeroed local pose until the next NavigationMovementStart
			// returns it.
			backToLocationDetector = actualLocation.transferCharacterBackGroup.GetComponentInChildren<TransferCharacterToLocation> ().transform;
			backToLocationDetector.SetParent (backToLocationGlobalDetector);
			backToLocationDetector.localPosition = Vector3.zero;
			backToLocationDetector.localRotation = Quaternion.identity;
		}

	}

	/// <summary>
	/// Starting the camera destination tween towards an specific horizontal value (instead of actualLocation.locationCameraPosition.x).
	/// </summary>
	/// <param name="newHorizontalDestination">New horizontal destination.</param>
	public void UseHorizontalDestinationOnNextMovement(float newHorizontalDestination) {

		horizontalDestination = newHorizontalDestination;
		useHorizontalDestination = true;

	}

	/// <summary>
	/// Make visible the next location destination.
	/// </summary>
	public void SetNextLocationVisible() {
		// Valid only between NavigationMovementStart and NavigationMovementEnd, while nextLocation
		// is set.
		nextLocation.SetLocationVisible ();
	}

	/// <summary>
	/// Shows the starting location.
	/// </summary>
	/// <param name="startingLocation">Starting location.</param>
	public void ShowStartingLocation(LocationNavigationController startingLocation) {

		// The camera does not move and no observers are notified.
		actualLocation = startingLocation;
		actualLocation.SetLocationVisible ();

		EnterInActualLocation ();

	}

	/// <summary>
	/// Makes visible all the visible togheter locations and execute EnterLocation actions.
	/// </summary>
	public void EnterInActualLocation() {

		// The locations visible together with this one are shown before EnterLocation runs.
		foreach (LocationNavigationController visibleLocation in actualLocation.visibleLocations) {
			visibleLocation.SetLocationVisible ();
		}

		actualLocation.EnterLocation ();

	}

	/// <summary>
	/// Actions when the camera has reached the Actual (i.e. new) Location.
	/// </summary>
	public void ActualLocationEntered() {
		
		// Cleared before listeners run, so they see navigation as finished.
		isNavigating = false;

		//Notify the observers
		if (navigationMovementEnded != null) {
			navigationMovementEnded ();
		}

		GameDelegate.instance.touchRaycaster.enabled = true;
		GameDelegate.instance.touchRaycaster2D.enabled = true;
		GameDelegate.instance.allowDrag = true;

		SavePlayingTimeAnalytics (actualLocation.gameObject.name);

	}

	/// <summary>
	/// Analytics the saving time.
	/// </summary>
	/// <param name="destinationLocationName">Destination location name.</param>
	private void SavePlayingTimeAnalytics(string destinationLocationName) {

		// Measures time since the previous entry, or since Awake for the first one. Entering at 95
		// s after an entry at 35 s posts 60.
		float timeSpent = Time.time - lastPlayingTimestamp;
		lastPlayingTimestamp = Time.time;

		AnalyticsKit analyticsKit = GameManager.instance.analyticsKit;
		analyticsKit.Post ("TimeSpentInRoom", new Dictionary<string, object> {

			{ "Location", destinationLocationName },
			{ "TimeSpent", timeSpent }
		
		});

	}

	private float lastPlayingTimestamp;

	private void Awake() {

		lastPlayingTimestamp = Time.time;
		// Set in Awake so actualLocation is available before other scripts' Start.
		actualLocation = startingLocation;

	}

	private IEnumerator Start () {

		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();
		yield return new WaitForEndOfFrame ();

	}

}
