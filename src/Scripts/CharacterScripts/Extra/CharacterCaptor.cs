using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The <see cref="CharacterCaptor"/> script allow drop character over some point on level location.
/// </summary>
public class CharacterCaptor : ReceiverReaction
{
    /// <summary>
    /// Dragged character interactable stored here after drop and only here can you get a link to it.
    /// </summary>
    public Interactable characterCaptured { get; private set; }

    [Space(12)]
    [Header("Character Spots")]
    public CharacterCaptorSpot[] characterSpots;

    [Space(12)]
    [Header("Transform Parent when captured")]
    public Transform transformParentWhenCaptured;

    [Space(12)]
    [Header("Captor Restrictions")]
    public bool allowGrabInteractables = false;
    public bool allowChangeOutfit = true;
    public bool allowEdiblesAndDrinks = true;

    [Space(12)]
    [Header("Delta on releasing character")]
    public Vector3 deltaOnReleasing;

    private ICharacterCaptorEvents[] captureCharacterEvents;

    private CharacterCaptorSpot capturedCharacterSpot;

    //Characters catch-release logic for each mobile supported device logic locker
    private LogicLockerCollider characterCaptorTouchLogicLocker;

    //Character release logic for non-mobile touch input
    private CharacterCaptorTouchDetector characterCaptorTouchDetector;

   //Is the game started?
    private bool isGameStarted;

    /// <summary>
    /// Captures only when nothing is held. The first spot whose age matches wins, and it is kept
    /// for CaptureCharacter.
    /// </summary>
    public override bool CheckReactionConditions(Interactable interactable)
    {
        //Ignore interaction type and capture the character if the captured character is null
        if (interactable.character && this.characterCaptured == null)
        {
            for (int i = 0; i < characterSpots.Length; i++)
            {
                if(interactable.character.characterAge == this.characterSpots[i].characterAge)
                {
                    this.capturedCharacterSpot = this.characterSpots[i];
                    this.interactableToReact = interactable;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Notifies listeners only for the candidate accepted in CheckReactionConditions.
    /// </summary>
    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        if (this.interactableToReact == interactable)
        {
            foreach (ICharacterCaptorEvents captureCharacterEvent in this.captureCharacterEvents)
            {
                captureCharacterEvent.OnDragCharacterOver(interactable);
            }
        }

        return false;
    }

    /// <summary>
    /// Clearing the candidate means a later drop is not accepted without a new condition check.
    /// </summary>
    public override void OnDragExit(Interactable interactable)
    {
        if (this.interactableToReact == interactable)
        {
            foreach (ICharacterCaptorEvents captureCharacterEvent in this.captureCharacterEvents)
            {
                captureCharacterEvent.OnDragCharacterExit(interactable);
            }

            this.interactableToReact = null;
        }
    }

    public override bool OnDropOver(Interactable interactable)
    {
        if (this.interactableToReact == interactable)
        {
            this.CaptureCharacter(interactable);

            this.interactableToReact = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses capturedCharacterSpot, so a spot must already have been chosen by
    /// CheckReactionConditions.
    /// </summary>
    public void CaptureCharacter(Interactable interactable, bool playSound = true)
    {
        //Reset infantil things
        interactable.betweenInteractablesCollider.enabled = false;
        interactable.touchDetector.SetActive(false);
        interactable.character.SetTouchDetectorsState(false);

        //Activate captured char spot
        this.characterCaptured = interactable;
        interactable.character.stateController.SetState(this.capturedCharacterSpot.characterState);

        //Replace to parent
        interactable.interactableRigidbody.useGravity = false;
        interactable.interactableRigidbody.velocity = Vector3.zero;
        interactable.interactableRigidbody.isKinematic = true;
        interactable.transform.SetParent(this.transformParentWhenCaptured);
        interactable.transform.localPosition = this.capturedCharacterSpot.characterPosition;
        interactable.transform.localRotation = Quaternion.Euler(this.capturedCharacterSpot.characterRotation);

        foreach (ICharacterCaptorEvents captureCharacterEvent in this.captureCharacterEvents)
        {
            // Listeners get playSound only after the game has started, so captures during setup
            // stay silent.
            captureCharacterEvent.OnCharacterCaptured(interactable, playSound && this.isGameStarted);
        }

        this.characterCaptured.character.SetCaptor(this);


        //Enable capture-release logic inputs

        //if character captor has LogicLocker for correct work on different default inputs
        if (this.characterCaptorTouchLogicLocker != null)
        {
            this.characterCaptorTouchLogicLocker.RemoveLock();
        }

        //If not it's means that it's not supported device besides PC
        else
        {
            this.characterCaptorTouchDetector.touchCollider.enabled = true;
        }

        if (this.isGameStarted)
        {
            if (playSound)
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.characterCaptured);
            }
        }
    }

    /// <summary>
    /// Release dragged character.
    /// </summary>
    public void ReleaseCapturedCharacter(PointerEventData eventData = null)
    {
        // Does nothing when no character is held.
        if (this.characterCaptured != null)
        {
            //Infantil things
            this.characterCaptured.betweenInteractablesCollider.enabled = true;
            this.characterCaptured.character.stateController.SetState(CharacterState.Idle);

            //Restore to parent
            this.characterCaptured.interactableRigidbody.isKinematic = false;
            this.characterCaptured.transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup);
            this.characterCaptured.transform.localRotation = Quaternion.identity;
            this.characterCaptured.view.transform.localPosition = Vector3.zero;
            this.characterCaptured.view.transform.localRotation = Quaternion.identity;
            // The offset is added in world space after reparenting.
            this.characterCaptured.transform.position = this.characterCaptured.transform.position + this.deltaOnReleasing;
           
            this.characterCaptured.touchDetector.SetActive(true);
            this.characterCaptured.character.SetTouchDetectorsState(true);

            //Transfer Touch For Mobile Phones
            if (eventData != null)
            {
                Interactable.TransferTouch(eventData, this.characterCaptured.gameObject);
            }

            foreach (ICharacterCaptorEvents captureCharacterEvent in this.captureCharacterEvents)
            {
                // Listeners receive this flag in their playSound parameter, so only touch releases
                // ask for a sound.
                bool isReleasedByTouch = eventData != null;
                captureCharacterEvent.OnCharacterReleased(this.characterCaptured, isReleasedByTouch);
            }

            // The captor link is cleared before the field is nulled, while it is still reachable.
            this.characterCaptured.character.SetCaptor(null);
            this.characterCaptured = null;

            //Disable capture-release logic inputs

            //if character captor has LogicLocker for correct work on different default inputs
            if (this.characterCaptorTouchLogicLocker != null)
            {
                // This AddLock balances the RemoveLock in CaptureCharacter.
                this.characterCaptorTouchLogicLocker.AddLock();
            }

            //If not it's means that it's not supported device besides PC
            else
            {
                this.characterCaptorTouchDetector.touchCollider.enabled = false;
            }
        }
    }

    /// <summary>
    /// isGameStarted is only ever set to true and never reset.
    /// </summary>
    private void OnGameStateChanged()
    {
        GameState gameState = GameManager.instance.gameState;

        if (gameState != GameState.Playing)
        {
            return;
        }

        this.isGameStarted = true;
    }

    private void Awake()
    {
        this.captureCharacterEvents = GetComponents<ICharacterCaptorEvents>();
        this.characterCaptorTouchDetector = GetComponentInChildren<CharacterCaptorTouchDetector>();

        if (this.characterCaptorTouchDetector != null)
        {
            this.characterCaptorTouchLogicLocker = this.characterCaptorTouchDetector.gameObject.GetComponent<LogicLockerCollider>();
        }
    }

    /// <summary>
    /// Checks the current state because the change event may already have fired before Start
    /// subscribes.
    /// </summary>
    private void OnEnable()
    {
        this.OnGameStateChanged();
    }

    private void Start()
    {
        //Disable capture-release logic inputs if no character captured

        if (this.characterCaptured == null)
        {
            //if character captor has LogicLocker for correct work on different default inputs
            if (this.characterCaptorTouchLogicLocker != null)
            {
                this.characterCaptorTouchLogicLocker.AddLock();
            }

            //If not it's means that it's not supported device besides PC
            else
            {
                this.characterCaptorTouchDetector.touchCollider.enabled = false;
            }
        }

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
