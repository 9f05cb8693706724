using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections.Generic;
using System;
using CalviLioKit;

/// <summary>
/// Drag-and-drop object driven by pointer events. While dragged, its rigidbody is steered toward
/// the touch every physics step. Receivers in front of it are found with a sphere cast. TouchEvent
/// reactions from parents are polled in priority order until one returns true.
/// </summary>
public class Interactable : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler {

    public InteractableType interactableType;
    private List<ReceiverReaction> receiverReactions = new List<ReceiverReaction>();

    [Space(12)] [Header("Transform Values On Drag")]
    public Vector3 scaleOnDrag = Vector3.one;
    public Vector3 rotationOnDrag = Vector3.zero;
    public Vector3 deltaOnDrag = Vector3.zero;

    [Space(12)] [Header("Transform Values On Drop")]
    public Vector3 scaleOnDrop = Vector3.one;
    public Vector3 rotationOnDrop = Vector3.zero;

    [Space(12)] [Header("Interaction Radius")]
    public float interactionRadius = .3f;

    [Space(12)] [Header("Interaction AudioClips")]
    public AudioClip onDragClip;
    public AudioClip onDropClip;

    public bool randomRotation;

    private static PhysicMaterial draggingMaterial;
    /// <summary>
    /// 1 &lt;&lt; 13 limits the sphere cast to the receiver detection layer. A const initialiser
    /// may use reactionLayer even though it is declared further down.
    /// </summary>
    private const int layerMaskForReceiversRaycast = 1 << reactionLayer; //layer of the receiver's "AreaDetector" GameObject
    /// <summary>
    /// Serves two purposes: it is the length of the sphere cast (20 units) and the gain that turns
    /// distance-to-target into velocity in FixedUpdate.
    /// </summary>
    private const float velocityStrength = 20;

    private TouchEvent[] touchReactions;
    /// <summary>
    /// The pool holds at most 10 hits, so further hits are dropped. SphereCastNonAlloc leaves slots
    /// past its count untouched, so each drag frame copies the untouched emptyRaycastHits over this
    /// pool to clear stale hits.
    /// </summary>
    private RaycastHit[] newRaycastHits = new RaycastHit[10];
    private RaycastHit[] emptyRaycastHits = new RaycastHit[10];

    private Tweener scaleTween;
    private Tweener rotationTween;
    private Tweener movementTween;

    public Rigidbody interactableRigidbody { get; private set; }
    public Collider surfaceCollider { get; private set; }
    public Collider betweenInteractablesCollider { get; private set; }
    public GameObject view { get; private set; }
    public GameObject touchDetector { get; private set; }

    /// <summary> Each interactable can have or not have a specific property component, 
    /// if it has one, the reference is stored here </summary>
    //list of references to all possible properties
    public WearableProperty wearable { get; private set; }
    public StorableProperty storable { get; private set; }
    public OutfitProperty outfit { get; private set; }
    public CharacterInteraction[] characterInteractions { get; private set; }
    public DisposableProperty disposable { get; private set; }
    public EdibleProperty edible { get; private set; }
    public DrinkableProperty drinkable { get; private set; }
    public CharacterProperty character { get; private set; }

    /// <summary>  Tells if the interactable is being draged/moved by the player </summary>
    public bool isDragging { get; private set; }

    /// <summary> Allows stop interactivity, cancel current frames and disable interactability </summary>
    /// <remarks> Used by reactions and properties to interact with GameObjects </remarks>
    public bool isBusy { get; private set; }
    /// <summary>
    /// Captured from the view in Awake and restored on drop.
    /// </summary>
    public int oldLayer { get; private set; }
    /// <summary>
    /// Set to 31 in Awake; the view is moved to this layer while dragged.
    /// </summary>
    public int onTopLayer { get; private set; }

    private Vector3 draggingVelocity;
    private Vector3 touchScreenPosition;
    private Ray rayForReceivers;
    private PhysicMaterial oldDraggingMaterial;
    private const int touchLayer = 8;
    private const int reactionLayer = 13;
    /// <summary>
    /// Counts physics steps while not dragging; every 30th step wakes the rigidbody.
    /// </summary>
    private int rigidbodyFrameCount;
    /// <summary>
    /// Counts OnDrag calls since the drag began. FixedUpdate steers only after 2 calls, and
    /// OnEndDrag treats fewer than 5 as a quick release.
    /// </summary>
    private int frameCount;
    private ReceiverReaction reactionWithFocus;
    private Transform interactionTarget;


    //Move the whole view to the new given layer
    public static void SetViewLayer(GameObject obj, int newLayer) {
        //don't change the layer of touchDetectors, because receivers rely on touchs
        if (obj.layer != touchLayer && obj.layer != reactionLayer) {
            obj.layer = newLayer;
        }
        // Recursion reaches every descendant. Objects on the touch or reaction layer keep their
        // layer so touch and receiver detection still work.
        for (int i = 0; i < obj.transform.childCount; i++) {
            var innerInteractable = obj.transform.GetChild(i).GetComponent<Interactable>();
            if (innerInteractable != null) {
                // A nested Interactable is handled through its own view only. Its root and its
                // other children keep their layers.
                SetViewLayer(innerInteractable.view, newLayer);
            } else {
                if (obj.transform.GetChild(i).gameObject.layer != touchLayer && obj.transform.GetChild(i).gameObject.layer != reactionLayer) {
                    obj.transform.GetChild(i).gameObject.layer = newLayer;
                }
                SetViewLayer(obj.transform.GetChild(i).gameObject, newLayer);
            }
        }
    }

    /// <summary> Transfer the current touch received to another GameObject </summary>
    public static void TransferTouch(PointerEventData eventData, GameObject newTouchObject) {
        //end current event
        ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);
        //config the new object as draghandler
        eventData.pointerDrag = newTouchObject;
        // Both pointerDrag and pointerPress are redirected, so later drag, end-drag and click
        // events go to the new object.
        eventData.pointerPress = newTouchObject;
        //execute the event with new object
        ExecuteEvents.Execute(newTouchObject, eventData, ExecuteEvents.beginDragHandler);
    }

    /// <summary> Force the end of dragging proccess </summary>
    public void CancelDrag(PointerEventData eventData) {
        // Does nothing when not dragging. Goes through OnEndDrag so the usual restore runs, and
        // that path also returns early while busy. Callers pass null eventData.
        if (isDragging) {
            ((IEndDragHandler)this).OnEndDrag(eventData);
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
        // Taps are ignored while a drag is in progress.
        if (isDragging) { return; }

        foreach (var reaction in touchReactions) {
            // Reactions are sorted by ascending priority in Start; the first one returning true
            // consumes the tap.
            if (reaction.OnTap(eventData)) {
                break;
            }
        }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData) {
        // A busy object cannot be picked up. isDragging stays false, so OnDrag and OnEndDrag
        // ignore the rest of this gesture.
        if (isBusy) { return; }

        isDragging = true;
        reactionWithFocus = null;
        draggingVelocity = Vector3.zero;
        touchScreenPosition = Vector3.zero;

        SetViewLayer(view, onTopLayer);              //change interactable's layer to the on-top layer
        surfaceCollider.material = draggingMaterial; //change the collider's material to one that don't stop when collide
        betweenInteractablesCollider.enabled = false;//disable the between interactables collider
        interactableRigidbody.useGravity = false;    //disable gravity
        interactableRigidbody.angularVelocity = Vector3.zero;//stop applying angular velocity

        //Play the sound
        if (onDragClip != null) {
            // A per-object clip overrides the scene default.
            GameManager.instance.soundKit.PlayClip(onDragClip, SoundKitChannel.SFX_CHANNEL);
        } else {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);
        }

        receiverReactions.Clear(); //clear current receivers
        frameCount = 0;

        //test all reactions
        foreach (var reaction in touchReactions) {
            if (reaction.OnTouchStarted(eventData)) {
                break;
            }
        }

        // A drop tween still running would otherwise fight the new drag tweens on the same view
        // transform.
        KillDragAndDropTweeners();//cancels the scale, rotation and position DoTween tweeners

        //do another tween for scale
        scaleTween = view.transform.DOScale(scaleOnDrag, .2f).SetEase(Ease.OutQuad);

        //tween the rotation to the drag rotation
        rotationTween = view.transform.DOLocalRotate(rotationOnDrag, .2f).SetEase(Ease.OutQuad);

        //position needs to be reset if the object have a localPosition modified
        movementTween = view.transform.DOLocalMove(Vector3.zero, .2f).SetEase(Ease.OutQuad);
    }

    void IDragHandler.OnDrag(PointerEventData eventData) {
        if (isBusy) { return; }
        if (!isDragging) { return; }
        // With dragging disallowed globally, for example during navigation, the drag is ended
        // through the normal drop path.
        if (!GameDelegate.instance.allowDrag) { CancelDrag(eventData); return; }

        touchScreenPosition = eventData.position;
        // This stored position feeds GetDragDestination, so the object is held above the finger.
        // On a 1080-pixel-tall screen the offset is 64.8 pixels.
        touchScreenPosition.y += Screen.height * .06f; //Offset to aim upper receivers, as it is more intuitive

        for (int i = 0; i < newRaycastHits.Length; i++) {
            newRaycastHits[i] = emptyRaycastHits[i];//clean hitsPool
        }
        //Cast a Sphere Raycast forward, detecting Receivers
        rayForReceivers.origin = Camera.main.transform.position;
        // The cast runs from the camera through the interaction target, or through the view when
        // there is none. Receivers are therefore found behind where the object appears.
        rayForReceivers.direction = (interactionTarget.position - Camera.main.transform.position).normalized;
        // The hit count is ignored. Cleared slots have null colliders and are skipped below.
        Physics.SphereCastNonAlloc(rayForReceivers, interactionRadius, newRaycastHits, velocityStrength, layerMaskForReceiversRaycast);

        //events for exiting the receiver's detection
        for (int i = 0; i < receiverReactions.Count; i++) {
            bool stillIntercepted = false;

            for (int a = 0; a < newRaycastHits.Length; ++a) {
                if (newRaycastHits[a].collider != null && receiverReactions[i] == newRaycastHits[a].collider.GetComponent<ReceiverReaction>()) {
                    stillIntercepted = true;
                }
            }
            if (!stillIntercepted) {
                receiverReactions[i].OnDragExit(this);
                receiverReactions[i].SetInteractableToReact(null);
            }
        }

        receiverReactions.Clear(); //clear previous receivers

        //events for entering in the receiver's detection
        for (int i = 0; i < newRaycastHits.Length; i++) {
            // A hit collider whose parent is this object belongs to this interactable and is
            // skipped. Every other hit is expected to carry a ReceiverReaction.
            if (newRaycastHits[i].collider != null && newRaycastHits[i].collider.transform.parent.gameObject != gameObject) {
                ReceiverReaction receiverReaction = newRaycastHits[i].collider.GetComponent<ReceiverReaction>();
                receiverReactions.Add(receiverReaction);
            }
        }

        //sort receivers by distance and events
        receiverReactions.Sort((reaction1, reaction2) => {
            return Vector3.Distance(interactionTarget.position, reaction1.transform.position).CompareTo(Vector3.Distance(interactionTarget.position, reaction2.transform.position));
        });
        foreach (var reciverReaction in receiverReactions) {
            // Every receiver whose conditions pass gets this object as its target, not only the
            // nearest one.
            if (reciverReaction.CheckReactionConditions(this)) {
                reciverReaction.SetInteractableToReact(this);
            }
        }

        //test all reactions
        foreach (var reaction in touchReactions) {
            if (reaction.OnDrag(eventData)) {
                break;
            }
        }

        frameCount++;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData) {
        // While busy the release is ignored entirely. isDragging stays true and the drag layer,
        // material and disabled gravity are kept.
        if (isBusy) { return; }
        if (!isDragging) { return; }
        isDragging = false;

        SetViewLayer(view, oldLayer);        //change interactable's layer back to its original layer
        surfaceCollider.material = oldDraggingMaterial;//reset the material to the original
        betweenInteractablesCollider.enabled = true;//enable back the between interactbles collider

        foreach (var reaction in touchReactions) {
            // OnTouchWillEnd runs before velocity and receivers are settled, and OnTouchEnded runs
            // after. Reactions receive null event data here.
            if (reaction.OnTouchWillEnd(null)) {
                break;
            }
        }

        interactableRigidbody.useGravity = true; //enable gravity

        //Play the sound
        if (onDropClip != null) {
            GameManager.instance.soundKit.PlayClip(onDropClip, SoundKitChannel.SFX_CHANNEL);
        } else {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrop, SoundKitChannel.SFX_CHANNEL);
        }

        //if interaction time to late, reset velocity and then apply just a small push to the rigidbody
        if (frameCount < 5) {
            interactableRigidbody.velocity = Vector3.zero;
        } else if (reactionWithFocus == null) {
            interactableRigidbody.velocity = interactableRigidbody.velocity * .05f + transform.forward * 2;
        }

        bool reactionWithFocusExists = false;

        //end dragging events
        for (int i = 0; i < receiverReactions.Count; i++) {
            // Only the first receiver, nearest per the sort, that accepts the drop keeps it. All
            // others get OnDragExit, and every receiver loses its target.
            if (!reactionWithFocusExists && receiverReactions[i].OnDropOver(this)) {
                reactionWithFocusExists = true;
            } else {
                receiverReactions[i].OnDragExit(this);
            }
            receiverReactions[i].SetInteractableToReact(null);
        }

        //test all reactions
        foreach (var reaction in touchReactions) {
            if (reaction.OnTouchEnded(null)) {
                break;
            }
        }

        KillDragAndDropTweeners();//cancels the scale, rotation and position DoTween tweeners

        var eulerRotation = rotationOnDrop;
        if (randomRotation) { // random drop rotation in Y component
            // Random.Range on floats includes both ends, so rotationOnDrop.y of 30 yields a Y
            // angle in [-30, 30].
            eulerRotation.y = UnityEngine.Random.Range(-rotationOnDrop.y, rotationOnDrop.y);
        }

        //don't reset the transform settings if there is a reaction ocurring!
        if (!isBusy) {
            //do another tween for scale
            scaleTween = view.transform.DOScale(scaleOnDrop, .2f).SetEase(Ease.OutQuad);

            //if the object has been dropped, resets the view transform to its original state
            rotationTween = view.transform.DOLocalRotate(eulerRotation, .2f).SetEase(Ease.OutQuad);

            //position needs to be reset if the object have a localPosition modified
            movementTween = view.transform.DOLocalMove(Vector3.zero, .2f).SetEase(Ease.OutQuad);
        }
        reactionWithFocus = null;


        //reset variables
        draggingVelocity = Vector3.zero;
        touchScreenPosition = Vector3.zero;
        // The first WakeUp after the drop comes 30 physics steps later.
        rigidbodyFrameCount = 0;

    }

    /// <summary>
    /// Returns the world point the dragged object is steered to. The touch ray is extended to the
    /// camera's distance from a point 7 units above the object, then clamped on screen. Each call
    /// also reports screen-edge state to the current location.
    /// </summary>
    public Vector3 GetDragDestination() {
        var distance = Vector3.Distance(new Vector3(transform.position.x, transform.position.y + 7, transform.position.z), Camera.main.transform.position);
        var ray = Camera.main.ScreenPointToRay(touchScreenPosition);
        var planeDest = ray.GetPoint(distance);
        var screenPos = Camera.main.WorldToScreenPoint(planeDest);

        //if the object is reaching a horizontal border, stops it
        float xBorderMin = Screen.width * .1f;
        // The horizontal limits are 10% and 90% of the screen width, for example 192 to 1728
        // pixels at 1920 wide. Crossing a limit reports -1 for left or 1 for right; otherwise exit
        // is reported on every call.
        float xBorderMax = Screen.width * .9f;
        float zMin = 8;
        float zMax = 11.5f;

        if (screenPos.x < xBorderMin) {
            screenPos.x = xBorderMin;
            SceneNavigationController.instance.actualLocation.InteractableIsOnScreenEdge(-1);
        } else if (screenPos.x > xBorderMax) {
            screenPos.x = xBorderMax;
            SceneNavigationController.instance.actualLocation.InteractableIsOnScreenEdge(1);
        } else {
            SceneNavigationController.instance.actualLocation.InteractableExitFromScreenEdge();
        }

        //if the object is reaching a vertical border, stops it
        screenPos.y = Mathf.Clamp(screenPos.y, 0, Screen.height * .9f);
        // The screen z is depth from the camera in world units, kept between 8 and 11.5.
        screenPos.z = Mathf.Clamp(screenPos.z, zMin, zMax);

        planeDest = Camera.main.ScreenToWorldPoint(screenPos);

        // The offset is added after clamping, so it can move the object past the limits.
        return planeDest + deltaOnDrag;
    }

    /// <summary>
    /// Raises no events. Setting busy mid-drag makes OnDrag and OnEndDrag return early.
    /// </summary>
    public void SetBusy(bool isBusy) {
        this.isBusy = isBusy;
    }

    //Kills (stops) dragging scale, localRotation and localPosition tweeners
    private void KillDragAndDropTweeners() {
        if (scaleTween != null) {
            scaleTween.Kill();
        }
        if (rotationTween != null) {
            rotationTween.Kill();
        }
        if (movementTween != null) {
            movementTween.Kill();
        }
    }

    private void OnGameStateChanged() {
        if (GameManager.instance.gameState == GameState.GameTitle) {
            // Going back to the title screen ends any drag, with null event data.
            CancelDrag(null);
        }
    }

    private void FixedUpdate() {
        // Steering starts only after two OnDrag calls, so touchScreenPosition holds a real pointer
        // position instead of the zero set in OnBeginDrag.
        if (isDragging && frameCount > 1) {
            // Velocity is the offset times 20, so a target 0.1 units away gives 2 units/s.
            draggingVelocity = (GetDragDestination() - transform.position) * velocityStrength;
            interactableRigidbody.velocity = draggingVelocity;

            bool reactionWithFocusExists = false;
            foreach (var reaction in receiverReactions) {
                // Each receiver learns whether a nearer one has already claimed focus.
                if (reaction.OnDragOver(this, reactionWithFocusExists)) {
                    reactionWithFocusExists = true;
                }
            }
        } else if (!isDragging) {
            // While resting, the rigidbody is woken every 30 steps, which is 0.6 s at Unity's
            // default 0.02 s fixed step.
            rigidbodyFrameCount++;
            if (rigidbodyFrameCount % 30 == 0) {
                interactableRigidbody.WakeUp();
            }
        }
    }

    private void Awake() {
        interactableRigidbody = GetComponent<Rigidbody>();
        // SurfaceCollider, BetweenInteractablesCollider and View are required children; a missing
        // one throws here.
        surfaceCollider = transform.Find("SurfaceCollider").GetComponent<Collider>();
        betweenInteractablesCollider = transform.Find("BetweenInteractablesCollider").GetComponent<Collider>();
        view = transform.Find("View").gameObject;

        interactionTarget = transform.Find("InteractionTarget");
        // InteractionTarget is optional; the view is used in its place.
        if (interactionTarget == null) { interactionTarget = view.transform; }

        //search and assign for each possible property component
        wearable = GetComponent<WearableProperty>();
        storable = GetComponent<StorableProperty>();
        outfit = GetComponent<OutfitProperty>();
        characterInteractions = GetComponents<CharacterInteraction>();
        disposable = GetComponent<DisposableProperty>();
        edible = GetComponent<EdibleProperty>();
        drinkable = GetComponent<DrinkableProperty>();
        character = GetComponent<CharacterProperty>();

        //search for the touch detector
        Transform touchDetectorTransform = transform.Find("TouchDetector");
        // The TouchDetector is searched at the root, then under View/PhysicTouchDetectors. One of
        // them must exist.
        if (touchDetectorTransform == null) { touchDetectorTransform = transform.Find("View/PhysicTouchDetectors/TouchDetector"); }
        touchDetector = touchDetectorTransform.gameObject;

        oldLayer = view.layer;
        onTopLayer = 31;

        // Kept so the drop can put back the surface material.
        oldDraggingMaterial = surfaceCollider.material;
        rayForReceivers = new Ray();

        //crate a new material and apply it to the surface collider in BeginDrag, for better physics
        if (draggingMaterial == null) {
            draggingMaterial = new PhysicMaterial();
            draggingMaterial.dynamicFriction = 0;
            draggingMaterial.staticFriction = 0;
            draggingMaterial.bounciness = 0;
            draggingMaterial.frictionCombine = PhysicMaterialCombine.Minimum;
            draggingMaterial.bounceCombine = PhysicMaterialCombine.Average;
        }
    }

    private void Start() {
        //Sort the events based on their priority
        touchReactions = GetComponentsInParent<TouchEvent>();
        // Lower reactionPriority values run first.
        Array.Sort(touchReactions, (reaction1, reaction2) => { return reaction1.reactionPriority.CompareTo(reaction2.reactionPriority); });

        // The handler is removed in OnDestroy, which checks first that the manager still exists.
        GameManager.instance.gameStateChanged += OnGameStateChanged;
    }

    private void OnDestroy() {
        if (GameManager.instance != null) {
            GameManager.instance.gameStateChanged -= OnGameStateChanged;
        }
    }
}
