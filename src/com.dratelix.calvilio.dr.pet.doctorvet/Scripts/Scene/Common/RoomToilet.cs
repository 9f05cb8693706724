/*
 * Drives a toilet in reply to character-captor events. The lid opens while a character is dragged
 * over it and closes when the drag leaves. While a character sits on the toilet, each listed logic
 * locker and the disposable receiver's locker get one lock, which is removed again on release.
 * Capture also schedules a flush sound two seconds later. isCharacterOnToilet blocks lid moves
 * while the toilet is occupied. isCoverOpen stays true until the closing tween finishes, so an
 * open request during the close is ignored.
 */
using DG.Tweening;
using UnityEngine;

public class RoomToilet : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform toiletTopView;

    [Space(12f)]
    [Header("Logic Lockers to Lock when Doors Closed")]
    public LogicLockerCollider[] logicLockers;

    [Space(12f)]
    [Header("Disposable Receiver")]
    public LogicLockerCollider disposableReceiverLogicLocker;

    private Tween toiletTopTween;

    private Tween toiletFlushSoundTween;

    private bool isCharacterOnToilet;

    private bool isCoverOpen;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        isCharacterOnToilet = true;
        UpdateColliders();
        // Restarts the 2-second delay on each capture, so repeated captures give one flush, 2 s
        // after the latest.
        if (toiletFlushSoundTween != null)
        {
            toiletFlushSoundTween.Kill();
        }
        toiletFlushSoundTween = DOVirtual.DelayedCall(2f, PlayFlushSound);
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        isCharacterOnToilet = false;
        UpdateColliders();
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        if (!isCharacterOnToilet)
        {
            CloseToiletTop();
        }
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        if (!isCharacterOnToilet && !isCoverOpen)
        {
            OpenToiletTop();
        }
    }

    public void OpenToiletTop()
    {
        if (isCharacterOnToilet || isCoverOpen)
        {
            return;
        }
        isCoverOpen = true;
        KillTransitions();
        // Rotating to 90 degrees on local X opens the lid; closing returns it to zero with a
        // bounce.
        toiletTopTween = toiletTopView.DOLocalRotate(new Vector3(90f, 0f, 0f), 0.5f).SetEase(Ease.OutExpo);
    }

    public void CloseToiletTop()
    {
        if (!isCharacterOnToilet)
        {
            KillTransitions();
            // isCoverOpen is cleared only when this tween completes; killing the tween early
            // leaves the flag set.
            toiletTopTween = toiletTopView.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f).SetEase(Ease.OutBounce).OnComplete(OnToiletClosed);
        }
    }

    private void PlayFlushSound()
    {
        CalviLioKit.Singleton<GameManager>.instance.soundKit.PlayClip(CalviLioKit.Singleton<SceneSound>.instance.flushToilet);
    }

    /// <summary>
    /// Adds or removes one lock per state change, so each capture needs to be matched by one
    /// release to keep the lockers balanced.
    /// </summary>
    private void UpdateColliders()
    {
        foreach (LogicLockerCollider logicLockerCollider in logicLockers)
        {
            if (isCharacterOnToilet)
            {
                logicLockerCollider.AddLock();
            }
            else
            {
                logicLockerCollider.RemoveLock();
            }
        }
        if (isCharacterOnToilet)
        {
            disposableReceiverLogicLocker.AddLock();
        }
        else
        {
            disposableReceiverLogicLocker.RemoveLock();
        }
    }

    private void OnToiletClosed()
    {
        isCoverOpen = false;
    }

    private void KillTransitions()
    {
        if (toiletTopTween != null)
        {
            toiletTopTween.Kill();
        }
    }
}
