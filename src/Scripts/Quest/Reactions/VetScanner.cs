/*
 * Runs a scan when a character is captured with playSound set. A non-humanoid gets its cat, dog or
 * pig screen stored in activeScreen and the full scan animation. Anything else gets a shorter
 * error animation with error particles and sound. Both paths reach EndAnimation by a delayed call;
 * it shows the result, folds the arms to rest and removes the touch lock taken at capture.
 * isGameStarted gates the scanner sounds and is set by the GameManager state event, subscribed in
 * Start and removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class VetScanner : MonoBehaviour, ICharacterCaptorEvents
{
    public GameObject dogScreen;
    public GameObject catScreen;
    public GameObject pigScreen;

    public Transform vetScannerArm1;
    public Transform vetScannerArm2;
    public Transform vetScanner;

    public ParticleSystem vetScannerParticles;
    public ParticleSystem vetErrorParticles;

    public LogicLockerCollider touchColliderLogicLocker;

    /// <summary>
    /// Stays null on the error path and for a non-humanoid of any other species; EndAnimation uses
    /// null to choose the error branch.
    /// </summary>
    private GameObject activeScreen;

    /// <summary>
    /// Only ever set to true, on the first switch to Playing, and it then stays true.
    /// </summary>
    private bool isGameStarted;

    public void OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        // prevents animation in tutorial
        if (!playSound)
            return;

        // Hides the previous result before a new scan begins.
        dogScreen.SetActive(false);
        catScreen.SetActive(false);
        pigScreen.SetActive(false);

        activeScreen = null;

        // A non-humanoid of another species still gets the full scan, but no screen appears at the
        // end.
        if (interactable.character && interactable.character.characterAge == CharacterAge.NonHumanoid)
        {
            // The lock is removed only in AfterAnimationEnded, after the folding animation
            // finishes.
            touchColliderLogicLocker.AddLock();

            if (interactable.character.characterSpecies == CharacterSpecies.Cat)
            {
                activeScreen = catScreen;
            }
            else if (interactable.character.characterSpecies == CharacterSpecies.Dog)
            {
                activeScreen = dogScreen;
            }
            else if (interactable.character.characterSpecies == CharacterSpecies.Pig)
            {
                activeScreen = pigScreen;
            }

            StartAnimation();
        }
        else
        {
            touchColliderLogicLocker.AddLock();

            StartErrorAnimation();
        }
    }

    public void OnCharacterReleased(Interactable interactable, bool playSound)
    {
        
    }

    public void OnDragCharacterExit(Interactable interactable)
    {
        
    }

    public void OnDragCharacterOver(Interactable interactable)
    {
        
    }

    private void StartErrorAnimation()
    {
        vetScannerArm1.DOLocalRotate(Vector3.zero, 1f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -120f), 0.5f);
        // The 0.5 s delay makes this run after the previous tween, giving a two-step move: -120°
        // and then -140°.
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -140f), 0.5f).SetDelay(0.5f);

        vetScanner.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.5f);
        // ErrorInScan fires at 1 s and the error sound at 1.5 s. EndAnimation runs at 2 s and
        // stops the error particles.
        vetScanner.DOLocalRotate(new Vector3(0f, 0f, 50f), 0.5f).SetDelay(0.5f).OnComplete(ErrorInScan);

        DOVirtual.DelayedCall(2f, EndAnimation);
    }

    private void StartAnimation()
    {
        vetScannerArm1.DOLocalRotate(Vector3.zero, 1f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -120f), 0.5f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -140f), 0.5f).SetDelay(0.5f); 

        vetScanner.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.5f);
        vetScanner.DOLocalRotate(new Vector3(0f, 0f, 50f), 0.5f).SetDelay(0.5f);

        // Second phase from 1 s to 2 s: the arms and head swing to the scan pose, and the scan
        // particles start when this tween begins.
        vetScannerArm1.DOLocalRotate(new Vector3(0f, 0f, -90f), 1f).SetDelay(1f).OnStart(vetScannerParticles.Play);
        vetScannerArm2.DOLocalRotate(Vector3.zero, 1f).SetDelay(1f);
        vetScanner.DOLocalRotate(Vector3.zero, 1f).SetDelay(1f);

        if (isGameStarted)
        {
            PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.vetScanner);
        }

        // Runs at 3 s, one second after the scan pose is reached.
        DOVirtual.DelayedCall(3f, EndAnimation);
    }

    /// <summary>
    /// Timeline from the call: 0–1 s back to the raised pose, then 1–2 s down to rest, where
    /// AfterAnimationEnded releases the touch lock. Stopping vetErrorParticles is used when
    /// activeScreen is null.
    /// </summary>
    private void EndAnimation()
    {
        if (activeScreen != null)
        {
            activeScreen.SetActive(true);

            if (isGameStarted)
            {
                PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.heightAnalyzerFinished);
            }
        }
        else
        {
            vetErrorParticles.Stop();
        }

        vetScannerParticles.Stop();

        vetScannerArm1.DOLocalRotate(Vector3.zero, 1f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -140f), 1f);
        vetScanner.DOLocalRotate(new Vector3(0f, 0f, 50f), 1f);

        // Rest pose: arm 1 at 35° and arm 2 settling at -125° by 2 s.
        vetScannerArm1.DOLocalRotate(new Vector3(0f, 0f, 35f), 1f).SetDelay(1f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -120f), 0.5f).SetDelay(1f);
        vetScannerArm2.DOLocalRotate(new Vector3(0f, 0f, -125f), 0.5f).SetDelay(1.5f);

        vetScanner.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.5f).SetDelay(1f);
        vetScanner.DOLocalRotate(Vector3.zero, 0.5f).SetDelay(1.5f).OnComplete(AfterAnimationEnded);
    }

    private void ErrorInScan()
    {
        vetErrorParticles.Play();

        DOVirtual.DelayedCall(0.5f, PlayErrorSound);
    }

    private void PlayErrorSound()
    {
        PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.machineError);
    }

    private void AfterAnimationEnded()
    {
        touchColliderLogicLocker.RemoveLock();
    }

    /// <summary>
    /// Only the Playing state matters here; other states leave isGameStarted unchanged.
    /// </summary>
    private void OnGameStateChanged()
    {
        GameState gameState = PlayToddlersKit.Singleton<GameManager>.instance.gameState;

        switch (gameState)
        {
            case GameState.Playing:

                isGameStarted = true;

                break;
            default:
                break;
        }
    }

    private void Start()
    {
        PlayToddlersKit.Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
    }

    private void OnDestroy()
    {
        // Skips unsubscribing when the GameManager instance is null at destruction.
        if (PlayToddlersKit.Singleton<GameManager>.instance != null)
        {
            PlayToddlersKit.Singleton<GameManager>.instance.gameStateChanged -= OnGameStateChanged;
        }
    }
}
