/*
 * Tap feedback that toggles the target between scaleOnEnabled and scaleOnDisabled, each with its
 * own duration, delay and ease. Each tap kills the running tween where it stands and tweens toward
 * the other scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionScaleTransform : MonoBehaviour, IFeedbackAction {

    [Space(12f)] [Header("On Switch Enabled")]
	public Vector3 scaleOnEnabled = Vector3.one;
	public float tweenerTimeOnEnabled = 0.5f;

    [Space(12f)] [Header("On Switch Disabled")]
	public Vector3 scaleOnDisabled = Vector3.one;
    public float tweenerTimeOnDisabled = 0.5f;

	public Transform target;
	public Ease tweenerEaseOnEnabled;
	public float tweenerDelayOnEnabled;

	public Ease tweenerEaseOnDisabled;
	public float tweenerDelayOnDisabled;

    [Space(12f)] [Header("Is Enabled On Start")]
    public bool isEnabledOnStart;

	private Tweener targetTweener;
	private bool isEnabled;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleTransformScale ();
    }

	void ToggleTransformScale () {

        if (targetTweener != null)
        {
			targetTweener.Kill (false);
			targetTweener = null;
		}

		isEnabled = !isEnabled;

		if (isEnabled) {

			targetTweener = target.DOScale (scaleOnEnabled, tweenerTimeOnEnabled)
									.SetDelay (tweenerDelayOnEnabled)
									.SetEase(tweenerEaseOnEnabled);

		} else {

			targetTweener = target.DOScale (scaleOnDisabled, tweenerTimeOnDisabled)
									.SetDelay (tweenerDelayOnDisabled)
									.SetEase(tweenerEaseOnDisabled);

		}

	}

	void Start() {

		// Inverted because ToggleTransformScale flips it back, so the first tween heads to the
		// scale matching isEnabledOnStart; with both scales at their default of one, this causes
		// no visible change.
		isEnabled = !isEnabledOnStart;
		ToggleTransformScale ();

	}

}
