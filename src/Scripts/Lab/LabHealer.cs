/*
 * Heals a character placed in the healing chamber. Dragging a character over opens the doors,
 * dragging away closes them, and capturing starts treatment. Treatment locks the touch detector
 * and closes the doors. After 1 s the healer is switched on for 4 s. It then cures an infection,
 * releasing the virus at virusReleasePosition, reopens the doors and unlocks. isHealerOpen keeps
 * repeated open or close requests from restarting the door tweens. A dedicated audio channel makes
 * each new healer sound stop the previous one.
 */
using DG.Tweening;
using UnityEngine;

public class LabHealer : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform leftDoor;
    public Transform rightDoor;
    public GameObject healerOn;
    public ParticleSystem healerParticles;
    public BoxCollider touchDetector;
    public LogicLockerCollider touchDetectorLogicLocker;
    public Transform virusReleasePosition;

    /// <summary>
    /// Set on capture and read when treatment ends; cleared when a drag leaves.
    /// </summary>
    CharacterProperty characterHealing;

    Tween leftDoorTween;
    Tween rightDoorTween;

    AudioSource healerSource;

    bool isHealerOpen;

    #region ICharacterCaptorEvents

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        characterHealing = interactable.character;

        StartTreatment();
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        characterHealing = null;
        CloseDoors();
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        OpenDoors();
    }

    #endregion

    void StartTreatment()
    {
        // The lock keeps the detector from taking touches during the roughly 5 s treatment.
        // EndTreatment removes it, so each AddLock pairs with one RemoveLock.
        touchDetectorLogicLocker.AddLock();
        DOVirtual.DelayedCall(1, StartHealing);

        CloseDoors();
    }

    void StartHealing()
    {
        healerOn.SetActive(true);
        healerParticles.Play();

        // Ends 4 s after the healer switches on, so the doors reopen about 5 s after capture.
        DOVirtual.DelayedCall(4.0f, EndTreatment);

        healerSource.Stop();
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.healerWorking, healerSource);
    }

    void EndTreatment()
    {
        if (characterHealing.disease.isInfected)
        {
            characterHealing.disease.CureInfectionAndReleaseVirusAtPosition(virusReleasePosition.position);
        }

        healerOn.SetActive(false);
        healerParticles.Stop();

        OpenDoors();
        touchDetectorLogicLocker.RemoveLock();
    }

    void OpenDoors()
    {
        // Skipping when already open avoids restarting the swing and its sound on every drag-over.
        if (isHealerOpen) { return; }

        isHealerOpen = true;

        CancelTweeners();

        // The doors swing in opposite directions, 90 and -90 degrees, over 1 second.
        leftDoorTween = leftDoor.DOLocalRotate(new Vector3(0, 90, 0), 1).SetEase(Ease.OutExpo);
        rightDoorTween = rightDoor.DOLocalRotate(new Vector3(0, -90, 0), 1).SetEase(Ease.OutExpo);
        
        healerSource.Stop();
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.healerDoorOpen, healerSource);
    }

    void CloseDoors()
    {
        if (!isHealerOpen) { return; }

        isHealerOpen = false;

        CancelTweeners();

        leftDoorTween = leftDoor.DOLocalRotate(new Vector3(0, 0, 0), 1).SetEase(Ease.InOutExpo);
        rightDoorTween = rightDoor.DOLocalRotate(new Vector3(0, 0, 0), 1).SetEase(Ease.InOutExpo);
        
        healerSource.Stop();
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.healerDoorClose, healerSource);
    }

    void CancelTweeners()
    {
        if (leftDoorTween != null) { leftDoorTween.Kill(); }
        if (rightDoorTween != null) { rightDoorTween.Kill(); }
    }

    void Start()
    {
        // Created in Start, so the door and working sounds must not be requested before Start
        // runs.
        healerSource = GameManager.instance.soundKit.CreateEmptyChannel();
    }
}
