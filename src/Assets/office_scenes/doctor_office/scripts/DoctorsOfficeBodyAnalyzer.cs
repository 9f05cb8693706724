/*
 * Simulates a body scan of a captured character. Capture hides every result screen and shows the
 * scanning screen. It picks a result screen from the character's age and species, then runs the
 * laser and a 1.5 s timer. When the timer ends, ScannerComplete shows that screen and plays a
 * sound. Release kills the timer and returns to standby, so a scan that is cut short never shows a
 * result.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class DoctorsOfficeBodyAnalyzer : MonoBehaviour, ICharacterCaptorEvents
{
    public GameObject standbyScreen;
    public GameObject scanningScreen;
    public GameObject errorScreen;
    public GameObject kidScreen;
    public GameObject teenScreen;
    public GameObject adultScreen;
    public ParticleSystem laser;

    /// <summary>
    /// The result screen chosen at capture. ScannerComplete and release both use it.
    /// </summary>
    private GameObject activeScreen;
    /// <summary>
    /// Holds the delayed call so that release can stop a scan that has not finished.
    /// </summary>
    private Tween transitionTween;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        standbyScreen.SetActive(false);
        scanningScreen.SetActive(true);

        errorScreen.SetActive(false);
        adultScreen.SetActive(false);
        teenScreen.SetActive(false);
        kidScreen.SetActive(false);

        // With no character component, activeScreen keeps the choice from the previous capture.
        if (interactable.character)
        {
            // Only adults of the Default species get the adult screen. Any other adult falls
            // through to the error screen. Teens and kids are accepted whatever their species.
            if (interactable.character.characterAge == CharacterAge.Adult && interactable.character.characterSpecies == CharacterSpecies.Default)
            {
                activeScreen = adultScreen;
            }
            else if(interactable.character.characterAge == CharacterAge.Teen)
            {
                activeScreen = teenScreen;
            }
            else if(interactable.character.characterAge == CharacterAge.Kid)
            {
                activeScreen = kidScreen;
            }
            else
            {
                activeScreen = errorScreen;
            }
        }

        laser.Play();
        // ScannerComplete runs 1.5 s after capture unless release kills the call first.
        transitionTween = DOVirtual.DelayedCall(1.5f, () => ScannerComplete());
        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.scannerProcessing);
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        if(transitionTween != null)
        {
            transitionTween.Kill();
        }
        laser.Stop();
        scanningScreen.SetActive(false);
        // Hides the chosen result screen, whether or not the scan finished.
        activeScreen.SetActive(false);
        standbyScreen.SetActive(true);
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {

    }

    private void ScannerComplete()
    {
        laser.Stop();
        scanningScreen.SetActive(false);
        activeScreen.SetActive(true);
        // The error screen plays the error sound in place of the finished sound.
        if (activeScreen == errorScreen)
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.machineError);
        }
        else
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.scannerFinished);
        }
    }
}
