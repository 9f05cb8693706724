/*
 * Plays the opening camera flight into the hospital and then hands control to the normal scene.
 * Start parks the camera at its first pose and hides the dock. ShowIntroduction then starts
 * parallel DOTween tweens on the camera, doors and facade. Their callbacks switch to the starting
 * location when the doors begin to open, and when the camera's six-second vertical move completes
 * they tear the introduction down and bring the dock back.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;

public class Introduction : MonoBehaviour
{
    public Transform cameraTransform;

    [Space(12.0f)]
    [Header("Dock")]
    public CharacterSelectionDockSlider dockSlider;

    [Space(12.0f)]
    [Header("Introduction Group")]
    public GameObject introductionGroup;

    [Space(12.0f)]
    [Header("Hospital")]
    public Transform hospitalFacade;
    public Transform hospitalDoorL;
    public Transform hospitalDoorR;

    [Space(12.0f)]
    [Header("AudioClips")]
    public AudioClip closeDoorClip;

    [Space(12.0f)]
    [Header("Starting Location After Introduction")]
    public LocationNavigationController startingLocationAfterIntroduction;

    private Vector3[] adult1Path = new Vector3[]
    {
        new Vector3(-0.75f, 0.0f, -4.0f),
        new Vector3(-3.0f, 0.0f, -6.0f),
        new Vector3(-3.5f, 0.0f, -7.0f),
        new Vector3(-3.5f, 0.0f, -8.0f)
    };
    private Vector3[] adult2Path = new Vector3[]
    {
        new Vector3(0.75f, 0.0f, -4.0f),
        new Vector3(-1.5f, 0.0f, -6.0f),
        new Vector3(-2.0f, 0.0f, -7.0f),
        new Vector3(-2.0f, 0.0f, -8.0f)
    };
    private Vector3[] kidPath = new Vector3[]
    {
        new Vector3(0.0f, 0.0f, -5.0f),
        new Vector3(-2.3f, 0.0f, -7.0f),
        new Vector3(-2.75f, 0.0f, -8.0f),
        new Vector3(-2.75f, 0.0f, -9.0f)
    };
    private Vector3[] camPath = new Vector3[]
    {
        new Vector3(27.0f, 2.0f, -22.5f),
        new Vector3(9.8f, 2.5f, -23.5f),
        new Vector3(0.0f, 3.2f, -16.5f),
        new Vector3(0.0f, 5.0f, -9.7f)
    };

    private float introLightKnobPosition = 1.0f;

    /// <summary>
    /// All tweens start at once and are ordered only by delays and durations: the camera moves from
    /// 0 to 6 seconds, the doors open from 4 to 4.5 seconds and the facade lifts from 4.3 to 5.3
    /// seconds.
    /// </summary>
    public void ShowIntroduction()
    {
        GameUIManager.instance.ShowGameIntroBars();

        // Left door open
        hospitalDoorL.DOLocalMoveX(-3.9f, 0.5f).SetDelay(4.0f).OnStart(ShowLobby);

        // Right door open
        hospitalDoorR.DOLocalMoveX(3.9f, 0.5f).SetDelay(4.0f);

        // Facade up
        hospitalFacade.DOLocalMoveY(6.0f, 1.0f).SetDelay(4.3f);

        // End Introduction
        cameraTransform.DOLocalMoveY(5.0f, 6.0f).OnComplete(EndIntroduction);

        // Start camera moving
        cameraTransform.DOLocalMoveX(0.0f, 4.0f);
        // Runs from 2 to 6 seconds; with the X and Y moves, the camera ends at local (0, 5, -9.7).
        cameraTransform.DOLocalMoveZ(-9.7f, 4.0f).SetDelay(2.0f);

        // Rotate camera
        cameraTransform.DOLocalRotate(new Vector3(15.0f, 0.0f, 0.0f), 4.0f, RotateMode.Fast);
        // Delayed to begin as the first rotation ends, so the pitch reaches 15 degrees at 4
        // seconds and 22 degrees at 6 seconds.
        cameraTransform.DOLocalRotate(new Vector3(22.0f, 0.0f, 0.0f), 2.0f, RotateMode.Fast).SetDelay(4.0f);
    }

    private void ShowLobby()
    {
        SceneNavigationController.instance.ShowStartingLocation(startingLocationAfterIntroduction);

        GameManager.instance.soundKit.PlayClip(closeDoorClip);
    }

    private void EndIntroduction()
    {
        GameUIManager.instance.HideGameIntroBars();

        dockSlider.ShowDockAfterIntroduction();

        Destroy(introductionGroup);

        if (!GameManager.instance.appDefinition.isFullVersion)
        {
        }

        SceneNavigationController.instance.ActualLocationEntered();
    }

    private void Start()
    {
        // Same pose the flight starts from; ShowIntroduction tweens away from it.
        cameraTransform.position = new Vector3(27.0f, 2.0f, -22.5f);
        cameraTransform.rotation = Quaternion.Euler(new Vector3(-10.4f, -40.8f, 0.0f));

        dockSlider.HideDockForIntroduction();
    }
}
