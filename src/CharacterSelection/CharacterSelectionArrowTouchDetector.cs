/*
 * On click, shifts the character selection dock by the inspector delta, passing true to
 * SetCharactersGroupInPosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionArrowTouchDetector : MonoBehaviour,  IPointerClickHandler
{

	#region Inspector Variables

	public CharacterSelectionDock characterSelectionDock;

	public float delta;

	#endregion

	#region IPointerClickHandler

	public void OnPointerClick (PointerEventData eventData) {

		characterSelectionDock.SetCharactersGroupInPosition (delta, true);

	}

	#endregion

}
