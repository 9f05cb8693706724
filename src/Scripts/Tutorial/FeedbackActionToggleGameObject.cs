/*
 * Tap feedback that flips target between active and inactive on each tap. Start inverts
 * isGameObjectActive before toggling, so the target begins in the activeOnStart state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FeedbackActionToggleGameObject : MonoBehaviour, IFeedbackAction {

	public GameObject target;
	public bool activeOnStart;
	public bool isGameObjectActive {
		get;
		private set;
	}

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleGameObject ();
    }

	private void ToggleGameObject () {

		isGameObjectActive = !isGameObjectActive;
		target.SetActive (isGameObjectActive);

	}

	void Start() {

		isGameObjectActive = !activeOnStart;
		ToggleGameObject ();

	}

}
