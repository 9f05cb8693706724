/*
 * Tap feedback that toggles the target between two local rotations, each with its own duration,
 * delay and ease. When useQuaternion is set, a quaternion tween is used, which takes the shortest
 * path and ignores the rotate modes; otherwise an Euler tween honors rotateModeOnEnabled or
 * rotateModeOnDisabled. Each tap kills the running tween where it stands and plays the drag sound
 * if playSoundOnTap is set; the first toggle, run from Start, is silent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class FeedbackActionRotateTransform : MonoBehaviour, IFeedbackAction {

	public Transform target;
	public float tweenerTimeOnEnabled = 0.5f;
	public float tweenerTimeOnDisabled = 0.5f;

    [Space(12f)] [Header("On Switch Enabled")]
	public Vector3 rotationOnEnabled;
	public Ease tweenerEaseOnEnabled;
	public float tweenerDelayOnEnabled;
	public RotateMode rotateModeOnEnabled;

    [Space(12f)] [Header("On Switch Disabled")]
	public Vector3 rotationOnDisabled;
	public Ease tweenerEaseOnDisabled;
	public float tweenerDelayOnDisabled;
	public RotateMode rotateModeOnDisabled;

    [Space(12f)] [Header("Is Enabled On Start")]
    public bool isEnabledOnStart;

    [Space(12f)] [Header("Use Quaternion Rotation")]
    public bool useQuaternion;

	private Tweener targetTweener;
	private bool isEnabled;

    [Space(12f)] [Header("Play Sound On Tap")]
    public bool playSoundOnTap = true;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
		ToggleTransform ();
    }

    void ToggleTransform (bool isStart = false) {

		if (targetTweener != null) {
			// Kill(false) leaves the target at its current angle, so the next tween starts from
			// there.
			targetTweener.Kill (false);
			targetTweener = null;
		}

		isEnabled = !isEnabled;

		if (isEnabled) {

            if (useQuaternion)
            {
                // Quaternion.Euler converts the stored angles; for example, (0, 270, 0) is reached
                // from identity by turning -90 degrees rather than +270.
                targetTweener = target.DOLocalRotateQuaternion(Quaternion.Euler(rotationOnEnabled), tweenerTimeOnEnabled)
                                      .SetDelay(tweenerDelayOnEnabled).SetEase(tweenerEaseOnEnabled);
            }
            else
            {
                targetTweener = target.DOLocalRotate(rotationOnEnabled, tweenerTimeOnEnabled, rotateModeOnEnabled)
                                      .SetDelay(tweenerDelayOnEnabled).SetEase(tweenerEaseOnEnabled);
            }

		} else {

            if (useQuaternion)
            {
                targetTweener = target.DOLocalRotateQuaternion(Quaternion.Euler(rotationOnDisabled), tweenerTimeOnDisabled)
                                      .SetDelay(tweenerDelayOnDisabled).SetEase(tweenerEaseOnDisabled);
            }
            else
            {
                targetTweener = target.DOLocalRotate(rotationOnDisabled, tweenerTimeOnDisabled, rotateModeOnDisabled)
                                      .SetDelay(tweenerDelayOnDisabled).SetEase(tweenerEaseOnDisabled);
            }

		}

        //if is a first time toggle (case Start) then do not play the sound
        if (!isStart)
        {

            if (playSoundOnTap)
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag);
            }

        }


	}

	void Start() {

		// Inverted because ToggleTransform flips it back; passing true skips the sound for this
		// first toggle.
		isEnabled = !isEnabledOnStart;
		ToggleTransform (true);

	}

}
