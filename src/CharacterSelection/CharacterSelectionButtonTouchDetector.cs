/*
 * Forwards begin, drag and end-drag events from a slot's touch collider to the dock. It passes
 * along the CharacterSelectionButton found in its parents at Awake, so the dock knows which slot
 * is being dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionButtonTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public CharacterSelectionDock dock;

	CharacterSelectionButton button;
	
	#region IBeginDragHandler implementation

	public void OnBeginDrag (PointerEventData eventData)
	{
		dock.OnDragBeginOnButton (eventData, button);
	}
	
	#endregion

	#region IDragHandler implementation

	public void OnDrag (PointerEventData eventData)
	{
		dock.OnDragOnButton (eventData, button);
	}

	#endregion

	#region IEndDragHandler implementation

	public void OnEndDrag (PointerEventData eventData)
	{
		dock.OnDragEndOnButton (eventData, button);
	}

	#endregion

	void Awake()
	{
		button = GetComponentInParent<CharacterSelectionButton> ();
	}

}
