/*
 * Turns a monitor on while a character lies on the bed and off when the character is released.
 * Drag events are ignored.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class KidsBedCharacterReceiver : MonoBehaviour, ICharacterCaptorEvents
{
	public GameObject screenMonitor;

	void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
	{
		screenMonitor.SetActive(true);
	}

	void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
	{
		screenMonitor.SetActive(false);
	}

	void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
	{
		
	}

	void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
	{

	}
}
