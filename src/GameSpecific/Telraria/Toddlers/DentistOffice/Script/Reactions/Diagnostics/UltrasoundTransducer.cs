/*
 * Touching the transducer turns the linked receiver's screen and particles on, and releasing it
 * turns them off; both handlers return false.
 */
using UnityEngine;
using PlayToddlersKit;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UltrasoundTransducer : TouchEvent {

	public UltrasoundReceiver ultrasoundReceiver;

	public override bool OnTouchStarted(PointerEventData eventData = null) {
		ultrasoundReceiver.TurnOnScreen();
		return false;
	}

	public override bool OnTouchEnded(PointerEventData eventData) {
		ultrasoundReceiver.TurnOffScreen();
		return false;
	}
}
