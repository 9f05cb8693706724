/*
 * Holds interactables while the scene moves between locations, then hands them to the new
 * location. AddInteractableToCommonGroup freezes an interactable and parents it here. The three
 * navigation events subscribed in Start then run in order: movement start slides each child to
 * local X 0, camera moving drops the children to local Y -1.2 (and pushes Z to 10 on a back
 * movement), and movement end releases every child into the current location with physics
 * restored.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Represents a group containing items that need omnipresence between transitions.
/// </summary>
public class SceneCommonGroup : MonoBehaviour {

	/// <summary>
	/// Set by the latest AddInteractableToCommonGroup call and cleared after one camera move, so it
	/// applies to a single transition only.
	/// </summary>
	private bool isBackMovement;

	private void MoveSceneCommonGroupOnMovementStarted(float transitionDuration) {
		for (int i = 0; i < transform.childCount; i++) {
			transform.GetChild (i).DOLocalMoveX(0f, 0.5f);
		}

	}

	/// <summary>
	/// Turns off dragging, collisions between interactables, touch input and gravity so the object
	/// rides along with the group; zero velocity plus kinematic keeps physics from pulling it away.
	/// </summary>
	public void AddInteractableToCommonGroup(Interactable interactable, bool isBackMovement = false) {

		interactable.CancelDrag (null);

		interactable.betweenInteractablesCollider.enabled = false;
		interactable.touchDetector.SetActive (false);

		if (interactable.character) {
			interactable.character.SetTouchDetectorsState (false);
			interactable.character.stateController.SetState (CharacterState.Idle);
		}

		interactable.interactableRigidbody.useGravity = false;
		interactable.interactableRigidbody.velocity = Vector3.zero;
		interactable.interactableRigidbody.isKinematic = true;

		// Keeps the world position, so the later local tweens start from where the object was.
		interactable.transform.SetParent (transform, true);
		interactable.transform.rotation = Quaternion.identity;

		this.isBackMovement = isBackMovement;

	}

	private void MoveSceneCommonGroupOnCameraMovement() {

		if (isBackMovement) {

			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).DOLocalMoveY (-1.2f, 1f);
				transform.GetChild (i).DOLocalMoveZ (10f, 1f);
			}

		} else {

			for (int i = 0; i < transform.childCount; i++) {
				transform.GetChild (i).DOLocalMoveY (-1.2f, 1f);
			}

		}

		isBackMovement = false;

	}

	private void ReleaseInteractablesAfterNavigationMovement() {

		// Walks backwards because each SetParent below removes the child from this transform and
		// shifts the remaining indices.
		for (int i = transform.childCount - 1; i >= 0; i--) {

			Interactable interactable = transform.GetChild (i).GetComponent<Interactable>();

			interactable.betweenInteractablesCollider.enabled = true;
			interactable.touchDetector.SetActive (true);

			//If this interactable has a character, then
			if (interactable.character) {

				interactable.character.SetTouchDetectorsState (true);
				interactable.character.stateController.SetState(CharacterState.Idle);

				//Check if character is staying in a location and remove it
				if (interactable.character.characterLocation != null) {
					interactable.character.characterLocation.RemoveCharacterFromLocation (interactable.character);
				}

				//Add the character to the new location
				SceneNavigationController.instance.actualLocation.AddCharacterToLocation (interactable.character);

			} else {

				AllowInteractableTransfer characterInteractable = interactable.GetComponent<AllowInteractableTransfer>();

				if (characterInteractable != null && characterInteractable.characterCaptor != null && characterInteractable.characterCaptor.characterCaptured != null) {

					if (characterInteractable.characterCaptor.characterCaptured.character.characterLocation != null) {
						characterInteractable.characterCaptor.characterCaptured.character.characterLocation.RemoveCharacterFromLocation (characterInteractable.characterCaptor.characterCaptured.character);
					}

					SceneNavigationController.instance.actualLocation.AddCharacterToLocation (characterInteractable.characterCaptor.characterCaptured.character, true);

				}

			}

			interactable.interactableRigidbody.useGravity = true;
			interactable.interactableRigidbody.isKinematic = false;

			interactable.transform.SetParent (SceneNavigationController.instance.actualLocation.interactablesGroup);

			// Upward toss: with xForce 0.4 the velocity is (0.4, 2, 0.4), so released objects
			// scatter slightly along X and Z as they fall.
			float xForce = Random.Range(0.1f, 1f);
			Vector3 force = new Vector3 (xForce, 2f, xForce);
			interactable.interactableRigidbody.velocity = force;

		}

	}

	private void Start () {
		
		SceneNavigationController.instance.navigationMovementStarted += MoveSceneCommonGroupOnMovementStarted;
		SceneNavigationController.instance.navigationMovementCameraMoving += MoveSceneCommonGroupOnCameraMovement;
		SceneNavigationController.instance.navigationMovementEnded += ReleaseInteractablesAfterNavigationMovement;

	}

}
