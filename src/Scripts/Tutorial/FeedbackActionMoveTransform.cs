/*
 * Tap feedback that toggles the target between two local positions, each with its own duration,
 * delay and ease. Each tap kills the running tween and starts a new one toward the other position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionMoveTransform : MonoBehaviour, IFeedbackAction {

	public Transform target;
	public float tweenerTimeOnEnabled = 0.5f;
	public float tweenerTimeOnDisabled = 0.5f;

    [Space(12f)] [Header("On Switch Enabled")]
	public Vector3 positionOnEnabled;
	public Ease tweenerEaseOnEnabled;
	public float tweenerDelayOnEnabled;

    [Space(12f)] [Header("On Switch Disabled")]
	public Vector3 positionOnDisabled;
	public Ease tweenerEaseOnDisabled;
	public float tweenerDelayOnDisabled;

    [Space(12f)] [Header("Is Enabled On Start")]
    public bool isEnabledOnStart;

	public  bool isEnabled {
		get;
		private set;
	}

	private Tweener targetTweener;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleTransform ();
    }

    void ToggleTransform () {

		if (targetTweener != null) {
            // Kill(false) leaves the target where it stopped, so the new tween starts from its
            // current position.
            targetTweener.Kill(false);
			targetTweener = null;
		}

		isEnabled = !isEnabled;

		if (isEnabled) {
			targetTweener = target.DOLocalMove (positionOnEnabled, tweenerTimeOnEnabled).SetDelay (tweenerDelayOnEnabled).SetEase(tweenerEaseOnEnabled);

		} else {
			targetTweener = target.DOLocalMove (positionOnDisabled, tweenerTimeOnDisabled).SetDelay (tweenerDelayOnDisabled).SetEase(tweenerEaseOnDisabled);
		}

	}

    void Start() {

		// Inverted here because ToggleTransform flips it back, so the first tween heads to the
		// position that matches isEnabledOnStart.
		isEnabled = !isEnabledOnStart;
		ToggleTransform ();

	}

}
