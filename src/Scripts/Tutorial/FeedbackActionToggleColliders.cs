/*
 * Tap feedback that enables or disables every collider found on target and its active children,
 * flipping on each tap. Start inverts the flag before the first toggle, so the colliders begin in
 * the activeOnStart state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FeedbackActionToggleColliders : MonoBehaviour, IFeedbackAction {

	public GameObject target;
	public bool activeOnStart;
	private bool isColliderActive;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleColliders ();
    }

	private void ToggleColliders () {

		isColliderActive = !isColliderActive;
		Collider[] colliders = target.GetComponentsInChildren<Collider>();
		foreach (Collider collider in colliders) {
			collider.enabled = isColliderActive;
		}

	}

	void Start() {

		isColliderActive = !activeOnStart;
		ToggleColliders ();

	}

}
