/*
 * Runs a scan when a character is captured. The touch detector is locked and the stretcher rises
 * to y 0.4, then slides to z -1.4. The scanner runs for 3.5 s, then the stretcher returns to z
 * -2.85 and back down to y 0 before the lock is lifted. Each move's start plays a servo sound, and
 * OnComplete chains the phases. Drag and release events do nothing here.
 */
using UnityEngine;
using DG.Tweening;

public class LabScanner : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform labStretcher;
    public GameObject scannerOn;
    public ParticleSystem scannerParticles;
    public LogicLockerCollider touchDetectorLogicLocker;

    Tween labStretcherYTween;
    Tween labStretcherZTween;

    #region ICharacterCaptorEvents

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        StartTreatment();
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        
    }

    #endregion

    void StartTreatment()
    {
        touchDetectorLogicLocker.AddLock();

        // Kills any earlier stretcher tweens so both axes start from a known state.
        CancelTweeners();

        labStretcherYTween = labStretcher.DOLocalMoveY(0.4f, 1).OnStart(PlaySound1);
        // The 0.8 s delay lets the slide begin 0.2 s before the 1 s rise ends. StartScanning fires
        // once it arrives.
        labStretcherZTween = labStretcher.DOLocalMoveZ(-1.4f, 1).SetDelay(0.8f).OnStart(PlaySound2).OnComplete(StartScanning);
    }

    void PlaySound1()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.servoArm1);
    }

    void PlaySound2()
    {
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.servoArm2);
    }

    void StartScanning()
    {
        scannerOn.SetActive(true);
        scannerParticles.Play();

        // Scanning lasts 3.5 s from arrival.
        DOVirtual.DelayedCall(3.5f, EndTreatment);

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.healerWorking);
    }

    void EndTreatment()
    {
        scannerOn.SetActive(false);
        scannerParticles.Stop();

        CancelTweeners();

        labStretcherZTween = labStretcher.DOLocalMoveZ(-2.85f, 1).OnStart(PlaySound2);
        // Delayed 1 s so the stretcher goes down only after sliding back. The unlock waits for
        // this last move, about 6.3 s after capture.
        labStretcherYTween = labStretcher.DOLocalMoveY(0.0f, 1).SetDelay(1).OnStart(PlaySound1).OnComplete(touchDetectorLogicLocker.RemoveLock);
    }

    void CancelTweeners()
    {
        if (labStretcherYTween != null) { labStretcherYTween.Kill(); }
        if (labStretcherZTween != null) { labStretcherZTween.Kill(); }
    }
}
