/*
 * Sets the attached Rigidbody's kinematic flag to one inspector value when a touch starts and
 * another when it ends, fetching the Rigidbody in Start; both handlers return false.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleKinematicOnTouchEvent: TouchEvent
{
	public ToggleKinematicOnTouchEvent ()
	{
	}
	
	public bool kinematicOnTouchStart;
	public bool kinematicOnTouchEnd;
	 
	Rigidbody rigidbodyInstance;
	
	public override bool OnTouchStarted (PointerEventData eventData = null)
	{
		rigidbodyInstance.isKinematic = kinematicOnTouchStart;
		return false;
	}
	
	public override bool OnTouchEnded (PointerEventData eventData = null)
	{
		rigidbodyInstance.isKinematic = kinematicOnTouchEnd;
		return false;
	}
	
	void Start ()
	{
		rigidbodyInstance = GetComponent<Rigidbody>();
	}
	
}
