/*
 * Tap feedback that flips the target box collider between an active size and center and an
 * inactive size and center. Start applies the set matching activeOnStart, and each tap swaps to
 * the other set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionResizeCollider : MonoBehaviour, IFeedbackAction {

	public Vector3 sizeActive;
	public Vector3 centerActive;

	public Vector3 sizeInactive;
	public Vector3 centerInactive;

	public BoxCollider target;

	public bool activeOnStart;
	private bool isActive;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		isActive = !isActive;
		ResizeCollider ();
    }

	private void ResizeCollider () {
		if (isActive) {

			target.size = sizeActive;
			target.center = centerActive;

		} else {

			target.size = sizeInactive;
			target.center = centerInactive;

		}
	}

	void Start () {
		
		isActive = activeOnStart;
		ResizeCollider ();

	}
}
