using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Moves between boundaries the camera attached to Actual's Location
/// </summary>
public class FullVersionScrollNavigation : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{

	}

	/// <summary>
	/// Each drag moves the current location's camera; begin and end need no work.
	/// </summary>
	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		Singleton<SceneNavigationController>.instance.actualLocation.MoveOnDrag (eventData);
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		
	}
}
