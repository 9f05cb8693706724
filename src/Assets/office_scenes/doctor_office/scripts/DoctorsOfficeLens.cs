/*
 * Folds and unfolds a lens arm each time it receives a feedback tap. Every tap flips isUnfolded
 * and starts local rotations on the three arm joints and the lens. Tweens still running on those
 * four transforms are killed first, so a tap in mid-motion turns the arm around from where it is.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class DoctorsOfficeLens : MonoBehaviour, IFeedbackAction
{
    public Transform lensArm1;
    public Transform lensArm2;
    public Transform lensArm3;
    public Transform lensLens;

    private Sequence lensSequence;
    private bool isUnfolded;

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        ToggleLens();
    }

    /// <summary>
    /// Each call reverses the target pose and plays the matching on or off sound.
    /// </summary>
    private void ToggleLens()
    {
        CancelTween();
        isUnfolded = !isUnfolded;

        if (isUnfolded)
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.officeArmOn);
            lensArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, -65, 0)), 1f);

            // Two steps of 0.5 s each: the second waits 0.5 s so it begins as the first one ends,
            // which makes a two-step bend.
            lensArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-5, 0, 0)), 0.5f);
            lensArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-35, 0, 0)), 0.5f).SetDelay(0.5f);

            lensArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-40, 0, 0)), 1f);
            // The lens turns only after 0.8 s, near the end of the 1 s arm motions.
            lensLens.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 120, 0)), 0.5f).SetDelay(0.8f);
        }
        else
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.officeArmOff);
            lensArm1.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 25, 0)), 1f);

            lensArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-40, 0, 0)), 0.5f);
            lensArm2.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(-160, 0, 0)), 0.5f).SetDelay(0.5f);

            lensArm3.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(160, 0, 0)), 1f);
            lensLens.DOLocalRotateQuaternion(Quaternion.Euler(new Vector3(0, 20, 0)), 1);
        }
    }

    private void CancelTween()
    {
        // DOKill(false) stops tweens without jumping them to their end values, so the next motion
        // starts from the pose they reached.
        lensArm1.DOKill(false);
        lensArm2.DOKill(false);
        lensArm3.DOKill(false);
        lensLens.DOKill(false);
    }
}
