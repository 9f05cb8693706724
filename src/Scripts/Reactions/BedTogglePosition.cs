/*
 * Animates a bed between a lying pose and a standing (raised) pose with 0.3-second DOTween tweens.
 * It tells the linked BedCharacterReceiver which pose it is in and plays a sound. A tap toggles
 * the pose, and other scripts call RaiseBed and LowerBed directly. The bed can also start already
 * raised when a character is placed there from the beginning.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class BedTogglePosition : MonoBehaviour, IFeedbackAction
{
    public BedCharacterReceiver bedCharacterReceiver;
    public Transform bedTop, bedSheet, bedSides, bedPillow, capturePivot;
    public bool hasCharacterOnStart;

    private bool isBedStanding;
    /// <summary>
    /// Each flag blocks only repeated calls of its own direction while that tween runs; a lower
    /// during a raise is not blocked.
    /// </summary>
    private bool isBedRaising, isBedLowering;

    /// <summary>
    /// The choice uses isBedStanding, which flips at once when a tween starts, not when it
    /// finishes.
    /// </summary>
    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        if (!isBedStanding)
        {
            RaiseBed();
        }
        else
        {
            LowerBed();
        }
    }

    public void RaiseBed()
    {
        if (isBedRaising)
        {
            return;
        }

        isBedRaising = true;
        isBedStanding = true;
        bedPillow.DOLocalRotate(new Vector3(-10f, 0f, 0f), 0.3f, RotateMode.Fast);
        bedPillow.DOLocalMove(new Vector3(0f, 1.6f, -0.8f), 0.3f);

        bedTop.DOLocalRotate(new Vector3(-35, 0f, 0f), 0.3f, RotateMode.Fast);
        bedSides.DOLocalMoveY(-0.2f, 0.3f);

        bedSheet.DOScale(new Vector3(1f, 1f, 0.7f), 0.3f);

        // The capture pivot tween is the one whose completion clears the raising flag; the other
        // tweens share its 0.3-second length.
        capturePivot.DOLocalRotate(new Vector3(-30, 0f, 0f), 0.3f, RotateMode.Fast).OnComplete(() => {
            isBedRaising = false;
        });

        // Standing counts as uncovered, so any sleeping particles stop and the character's eyes go
        // back to normal.
        bedCharacterReceiver.OnBedStanding();

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.bedRaised);
    }

    public void LowerBed()
    {
        if (isBedLowering)
        {
            return;
        }

        isBedLowering = true;
        isBedStanding = false;
        bedPillow.DOLocalRotate(Vector3.zero, 0.3f, RotateMode.Fast);
        bedPillow.DOLocalMove(new Vector3(0f, 1.27f, -0.4f), 0.3f);

        bedTop.DOLocalRotate(Vector3.zero, 0.3f, RotateMode.Fast);
        bedSides.DOLocalMoveY(0f, 0.3f);

        bedSheet.DOScale(Vector3.one, 0.3f);

        capturePivot.DOLocalRotate(Vector3.zero, 0.3f, RotateMode.Fast).OnComplete(() => {
            isBedLowering = false;
        });

        // Lying counts as covered, so a captured character starts sleeping.
        bedCharacterReceiver.OnBedLying();

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.bedLifted);
    }

    private void Start()
    {
        // Snaps straight to the raised pose without tweens, sound or a call to the receiver, using
        // the same values RaiseBed animates to.
        if (hasCharacterOnStart)
        {
            isBedStanding = true;
            bedPillow.localRotation = Quaternion.Euler(new Vector3(-10f, 0f, 0f));
            bedPillow.localPosition = new Vector3(0f, 1.6f, -0.8f);

            bedTop.localRotation = Quaternion.Euler(new Vector3(-35, 0f, 0f));

            bedSides.localPosition = new Vector3(0f, -0.2f, 0f);

            bedSheet.localScale = new Vector3(1f, 1f, 0.7f);

            capturePivot.localRotation = Quaternion.Euler(new Vector3(-30, 0f, 0f));
        }
    }

}
