/*
 * Reacts to a character being placed in or taken out of a bed. It drives the sleeping particles,
 * the character's eyes, the bed screen and the bed's raise or lower pose. A drag detector calls
 * UpdateSheetSize with a sheet scale. A covered or uncovered sheet then shows sleep or normal
 * eyes, but only while characterCaptured holds a character. Capture and release both reset the
 * sheet to its smallest size. The bed raises on capture only once the game state has reached
 * Playing.
 */
using UnityEngine;
using CalviLioKit;

public class BedCharacterReceiver : MonoBehaviour, ICharacterCaptorEvents
{
    public GameObject sleepingParticlesObject;
    public Transform bedSheetTransform;
    public BoxCollider sheetTouchDetectorCollider;
    public GameObject bedScreen;
    public BedTogglePosition bedTogglePosition;

    private CharacterProperty characterCaptured;
    private Vector3 startingColliderPosition;
    private bool isGameStarted;

    public void UpdateSheetSize(float newSheetScale)
    {
        if (sheetTouchDetectorCollider != null)
        {
            // The visual scale is kept within 0.3 to 1, but the collider below uses the unclamped
            // value: at 0.6 the center x is -1.4 + 0.3 = -1.1 and the size x is 1.8 * 0.6 = 1.08.
            float clampedSheetScale = Mathf.Clamp(newSheetScale, 0.3f, 1f);
            bedSheetTransform.localScale = new Vector3(clampedSheetScale, 1f, 1f);
            sheetTouchDetectorCollider.center = new Vector3(-1.4f + (newSheetScale - 0.3f), 0.9f, -1f);
            sheetTouchDetectorCollider.size = new Vector3(1.8f * newSheetScale, 0.5f, 1.4f);
        }

        // Between 0.4 and 0.9 nothing changes, so the sleep state holds until the sheet is pulled
        // clearly past either threshold.
        if (newSheetScale > 0.9f)
        {
            OnBedSheetsCovered();
        }
        else if (newSheetScale < 0.4f)
        {
            OnBedSheetsUncovered();
        }
    }

    public void OnBedStanding()
    {
        OnBedSheetsUncovered();
    }

    public void OnBedLying()
    {
        OnBedSheetsCovered();
    }



    private void OnBedSheetsCovered()
    {
        // Sleeping particles and smiling eyes need a character in the bed; an empty bed ignores a
        // covered sheet.
        if (characterCaptured != null)
        {
            sleepingParticlesObject.SetActive(true);
            characterCaptured.stateController.ShowEyesSmile();
        }
    }

    private void OnBedSheetsUncovered()
    {
        // Particles are turned off even with no character, so an empty bed never keeps showing
        // them.
        sleepingParticlesObject.SetActive(false);
        if (characterCaptured != null)
        {
            characterCaptured.stateController.ShowEyesNormal();
        }
    }






    void ICharacterCaptorEvents.OnDragCharacterExit(Interactable interactable)
    {
        if (bedTogglePosition != null)
        {
            bedTogglePosition.LowerBed();
        }
    }

    void ICharacterCaptorEvents.OnDragCharacterOver(Interactable interactable)
    {
        if (bedTogglePosition != null)
        {
            bedTogglePosition.RaiseBed();
        }
    }

    /// <summary>
    /// The passed playSound flag also decides whether the bed rises, so a placement made without
    /// sound leaves the bed as it is.
    /// </summary>
    void ICharacterCaptorEvents.OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        characterCaptured = interactable.character;

        // Scale 0.3 is below the 0.4 threshold, so this also sets the new character's eyes to
        // normal.
        UpdateSheetSize(0.3f);

        if (bedScreen != null)
        {
            bedScreen.SetActive(true);
        }

        if (bedTogglePosition != null)
        {
            // isGameStarted blocks the raise (and its sound) for captures that happen before the
            // game reaches Playing.
            if (playSound && isGameStarted)
            {
                bedTogglePosition.RaiseBed();
            }
        }
    }

    void ICharacterCaptorEvents.OnCharacterReleased(Interactable interactable, bool playSound)
    {
        sleepingParticlesObject.SetActive(false);

        // This runs before characterCaptured is cleared, so the leaving character still gets its
        // eyes reset to normal.
        UpdateSheetSize(0.3f);

        if (bedScreen != null)
        {
            bedScreen.SetActive(false);
        }

        characterCaptured = null;
    }

    private void OnGameStateChanged()
    {
        // Once Playing is seen, isGameStarted stays true; no later state sets it back.
        GameState gameState = GameManager.instance.gameState;

        if (gameState == GameState.Playing)
        {
            isGameStarted = true;
        }
    }

    private void Start()
    {
        sleepingParticlesObject.SetActive(false);

        if (sheetTouchDetectorCollider != null)
        {
            startingColliderPosition = sheetTouchDetectorCollider.transform.localPosition;
        }

        // Subscribes in Start, which assumes GameManager.instance already exists; OnDestroy
        // removes the handler.
        GameManager.instance.gameStateChanged += this.OnGameStateChanged;
    }

    private void OnDestroy()
    {
        if (GameManager.instance != null)
        {
            GameManager.instance.gameStateChanged -= this.OnGameStateChanged;
        }
    }

}
