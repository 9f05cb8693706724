/*
 * Tap feedback that rotates the target toward finalRotation and back in yoyo loops. A new tap
 * first kills the running tween with Kill(true), which jumps it to its end state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionRotateLoop : MonoBehaviour, IFeedbackAction {

	public Transform target;
	public Vector3 finalRotation;
	public float delay;
	public float duration;

	public int loops;
	public Ease easeFunction;

	private Tween rotateTween;

    //Función que debe llamar el KIT en respuesta
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		if (rotateTween != null) {
			rotateTween.Kill (true);
		}

		rotateTween = target.DOLocalRotate (finalRotation, duration).SetDelay (delay).SetLoops (loops, LoopType.Yoyo).SetEase(easeFunction);
    }

}
