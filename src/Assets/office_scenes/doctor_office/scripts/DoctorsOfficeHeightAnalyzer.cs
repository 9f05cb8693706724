/*
 * Measures a captured character by moving a height indicator up to a Y set by the character's age
 * and species. The result screen appears when the indicator arrives. Release sends the indicator
 * back to 1.19. Only after it gets there does ResetScreens return to standby. One tween field
 * holds either the scan motion or the return motion, and each event kills the other one.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class DoctorsOfficeHeightAnalyzer : MonoBehaviour, ICharacterCaptorEvents
{
    public Transform heightIndicator;

    public GameObject standbyScreen;
    public GameObject scanningScreen;
    public GameObject errorScreen;
    public GameObject kidScreen;
    public GameObject teenScreen;
    public GameObject adultScreen;
    public ParticleSystem laser;

    /// <summary>
    /// Holds the motion now running: a scan toward a height, or the return to rest.
    /// </summary>
    private Tween transitionTween;
    private GameObject activeScreen;

    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        // Kills a return that is still running. Without this, its ResetScreens would fire during
        // the new scan and hide the scanning screen.
        if(transitionTween != null)
        {
            transitionTween.Kill();
        }

        standbyScreen.SetActive(false);
        scanningScreen.SetActive(true);

        errorScreen.SetActive(false);
        kidScreen.SetActive(false);
        teenScreen.SetActive(false);
        adultScreen.SetActive(false);

        laser.Play();

        if (interactable.character)
        {
            // Unlike the body analyzer, this one accepts both Default and Android adults. Any
            // other adult gets the error result.
            if (interactable.character.characterAge == CharacterAge.Adult && (interactable.character.characterSpecies == CharacterSpecies.Default || interactable.character.characterSpecies == CharacterSpecies.Android))
            {
                activeScreen = adultScreen;
                // The target Y is set by age: 2.48 for an adult, 1.85 for a teen and 1.5 for a
                // kid. Any other case goes to 1.19. Each move takes 1.5 s with OutExpo, and the
                // result screen appears when the move completes.
                transitionTween = heightIndicator.DOLocalMoveY(2.48f, 1.5f).SetEase(Ease.OutExpo).OnComplete(() => ScannerComplete());
            }
            else if(interactable.character.characterAge == CharacterAge.Teen)
            {
                activeScreen = teenScreen;
                transitionTween = heightIndicator.DOLocalMoveY(1.85f, 1.5f).SetEase(Ease.OutExpo).OnComplete(() => ScannerComplete());
            }
            else if(interactable.character.characterAge == CharacterAge.Kid)
            {
                activeScreen = kidScreen;
                transitionTween = heightIndicator.DOLocalMoveY(1.5f, 1.5f).SetEase(Ease.OutExpo).OnComplete(() => ScannerComplete());
            }
            else
            {
                activeScreen = errorScreen;
                // The error case goes to the same Y that release returns to.
                transitionTween = heightIndicator.DOLocalMoveY(1.19f, 1.5f).SetEase(Ease.OutExpo).OnComplete(() => ScannerComplete());
            }
        }

        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.scannerProcessing);
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        // Killing a scan that is still running stops its ScannerComplete, so releasing early shows
        // no result.
        if (transitionTween != null)
        {
            transitionTween.Kill();
        }

        laser.Stop();

        // Result screens stay up while the indicator falls. They are cleared only when the
        // indicator reaches rest.
        transitionTween = heightIndicator.DOLocalMoveY(1.19f, 1.5f).SetEase(Ease.InExpo).OnComplete(() => ResetScreens());
    }

    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {

    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
    }

    /// <summary>
    /// Stops the laser and swaps the scanning screen for the chosen result. The error screen plays
    /// the error sound, and any other plays the finished sound.
    /// </summary>
    private void ScannerComplete()
    {
        laser.Stop();
        scanningScreen.SetActive(false);
        activeScreen.SetActive(true);
        if(activeScreen == errorScreen)
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.machineError);
        }
        else
        {
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.heightAnalyzerFinished);
        }
    }

    /// <summary>
    /// Returns to standby and hides every other screen, including the scanning screen and all
    /// results.
    /// </summary>
    private void ResetScreens()
    {
        standbyScreen.SetActive(true);
        scanningScreen.SetActive(false);
        errorScreen.SetActive(false);
        adultScreen.SetActive(false);
        teenScreen.SetActive(false);
        kidScreen.SetActive(false);
    }
}
