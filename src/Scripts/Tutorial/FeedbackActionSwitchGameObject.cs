/*
 * Tap feedback that keeps only the object at the current index of targets active, advancing the
 * index on each tap and wrapping to 0 after the last one. For example, with three targets the taps
 * go 0, 1, 2, 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FeedbackActionSwitchGameObject : MonoBehaviour, IFeedbackAction {

	public GameObject[] targets;
	private int activeGameObject;

	public int activeGameObjectOnStart;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		activeGameObject++;
		if (activeGameObject >= targets.Length) {
			activeGameObject = 0;
		}
		SetGameObjectActive (activeGameObject);
    }

	private void SetGameObjectActive(int numObject){
		for (int i = 0; i < targets.Length; i++) {
			targets[i].SetActive (numObject == i);
		}
	}

	void Start () {

		SetGameObjectActive (activeGameObjectOnStart);
		activeGameObject = activeGameObjectOnStart;

	}
}
