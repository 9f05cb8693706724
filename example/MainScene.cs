// The host's part of loading the game's main scene, as Unity would from its scene file: the objects are made in
// code under an inactive root, their fields are wired, then the root is activated. Art is left out and every
// sound is a blank clip named after its field. Touches are delivered the way Unity's EventSystem does.
using System;
using System.Linq;
using System.Reflection;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class MainScene {
    public GameObject root;
    public Camera camera;
    public GameManager gameManager;
    public SceneSound sound;
    public EffectsController effects;
    public GameUIManager ui;
    public ParentalGate parentalGate;
    public GameDelegate game;
    public GameTitleController title;
    public Button playButton;
    public Button buyButton;
    public Button closeButton;
    public SceneNavigationController navigation;
    public LocationNavigationController lobby;
    public CharacterSelectionDock dock;
    public CharacterSelectionDetector[] dockAreas;
    public BuyFullVersionController buyScreen;

    public MainScene() {
        root = new GameObject("Scene");
        root.SetActive(false);
        var r = root.transform;

        camera = Add<Camera>(r, "Main Camera", new Vector3(0, 5, -9.7f));
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(22, 0, 0);
        var blur = camera.gameObject.AddComponent<BlurOptimized>();

        gameManager = Add<GameManager>(r, "GameManager");
        gameManager.appDefinition.inAppId = "fullversion";
        effects = gameManager.gameObject.AddComponent<EffectsController>();
        foreach (var field in typeof(EffectsController).GetFields().Where(f => f.FieldType == typeof(ParticleSystem)))
            field.SetValue(effects, Add<ParticleSystem>(effects.transform, field.Name));

        sound = Add<SceneSound>(r, "SceneSound");
        FillClips(sound);
        sound.backgroundMusics = new[] { Clip("Music1", 60), Clip("Music2", 60), Clip("Music3", 60) };

        var canvas = Node("Canvas", r).transform;
        ui = Add<GameUIManager>(canvas, "GameUIManager");
        ui.gameIntroBars = Ui(canvas, "IntroBars").gameObject;
        ui.gameIntroBars.SetActive(false);
        ui.backLocationButton = Ui(canvas, "BackButton").gameObject.AddComponent<BackLocationButtonTap>();
        ui.backLocationButton.buttonImage = ui.backLocationButton.gameObject.AddComponent<Image>();
        ui.backLocationButton.gameObject.SetActive(false);
        ui.lockFullVersion = Ui(canvas, "Lock").gameObject.AddComponent<LockFullVersion>();
        ui.lockFullVersion.lockTransform = Ui(ui.lockFullVersion.transform, "LockIcon");
        ui.lockFullVersion.circleTransform = Ui(ui.lockFullVersion.transform, "Circle");
        ui.freeLocations = new LocationNavigationController[0];

        buyScreen = Ui(canvas, "BuyFullVersion").gameObject.AddComponent<BuyFullVersionController>();
        buyScreen.gameObject.SetActive(false);
        buyScreen.fullVersionScreenGroup = Ui(buyScreen.transform, "Screen");
        buyScreen.Background = buyScreen.fullVersionScreenGroup.gameObject.AddComponent<Image>();
        buyScreen.ParticleTransform = Ui(buyScreen.fullVersionScreenGroup, "Particle");
        buyScreen.ParticleImage = buyScreen.ParticleTransform.gameObject.AddComponent<Image>();
        buyScreen.buyButtonText = Ui(buyScreen.fullVersionScreenGroup, "BuyButton").gameObject.AddComponent<Text>();
        buyScreen.screenshotsGroup1 = Ui(buyScreen.fullVersionScreenGroup, "Screenshots1");
        buyScreen.screenshotsGroup2 = Ui(buyScreen.fullVersionScreenGroup, "Screenshots2");
        buyButton = buyScreen.buyButtonText.gameObject.AddComponent<Button>();
        buyButton.onClick.AddListener(buyScreen.OnBuyFullVersionTap);
        closeButton = Ui(buyScreen.fullVersionScreenGroup, "CloseButton").gameObject.AddComponent<Button>();
        closeButton.onClick.AddListener(ui.HideBuyScreen);
        ui.buyFullVersion = buyScreen;

        var uiController = Add<UIController>(canvas, "UIController");
        parentalGate = Ui(canvas, "ParentalGate").gameObject.AddComponent<ParentalGate>();
        parentalGate.gameObject.SetActive(false);
        parentalGate.titleText = Ui(parentalGate.transform, "Title").gameObject.AddComponent<Text>();
        parentalGate.questionText = Ui(parentalGate.transform, "Question").gameObject.AddComponent<Text>();
        parentalGate.answerButtons = Enumerable.Range(0, 3).Select(i => {
            var answer = Ui(parentalGate.transform, "Answer" + i).gameObject;
            answer.AddComponent<Text>();
            return answer.AddComponent<Button>();
        }).ToArray();
        uiController.parentalGate = parentalGate;

        title = Ui(canvas, "GameTitle").gameObject.AddComponent<GameTitleController>();
        ui.gameTitle = title.gameObject;
        title.heartTransform = Ui(title.transform, "Heart");
        title.centralHopsital = Ui(title.transform, "CentralHospital");
        title.storiesTransform = Ui(title.transform, "Stories");
        title.storiesImage = title.storiesTransform.gameObject.AddComponent<Image>();
        title.buttonPlayTransform = Ui(title.transform, "PlayButton");
        title.buttonPlayImage = title.buttonPlayTransform.gameObject.AddComponent<Image>();
        playButton = title.buttonPlayTransform.gameObject.AddComponent<Button>();

        navigation = Add<SceneNavigationController>(r, "SceneNavigation");
        navigation.cameraTransform = camera.transform;
        navigation.sceneCommonGroup = Add<SceneCommonGroup>(camera.transform, "SceneCommonGroup", new Vector3(0, 0, 8));
        navigation.backToLocationGlobalDetector = Node("BackToLocationDetector", camera.transform).transform;
        lobby = Location("Lobby", Vector3.zero);
        navigation.startingLocation = lobby;

        // The dock slides at the camera (the slider sets its local z to 0); what is seen of it hangs from the bottom anchor, 5.5 ahead.
        dock = Add<CharacterSelectionDock>(camera.transform, "CharacterSelectionDock");
        dock.bottomRightAnchor = Node("BottomRightAnchor", dock.transform).transform;
        dock.bottomAnchor = Node("BottomAnchor", dock.transform).transform;
        dock.charactersGroup = Node("Characters", dock.bottomAnchor).transform;
        dock.dockButton = Node("DockButton", dock.bottomAnchor).transform;
        dock.backToLocationGlobalDetector = navigation.backToLocationGlobalDetector.gameObject;
        dock.leftCharacterArrow = Node("LeftArrow", dock.bottomAnchor, new Vector3(-2.1f, 0, 0));
        dock.rightCharacterArrow = Node("RightArrow", dock.bottomAnchor, new Vector3(2.1f, 0, 0));
        foreach (var (arrow, delta) in new[] { (dock.leftCharacterArrow, 1f), (dock.rightCharacterArrow, -1f) }) {
            Box(arrow, Vector3.one * .3f);
            var arrowDetector = arrow.AddComponent<CharacterSelectionArrowTouchDetector>();
            arrowDetector.characterSelectionDock = dock;
            arrowDetector.delta = delta;
        }
        // A character dropped on the open dock's row is parked at the end of the row on the side it was dropped on;
        // the areas cover the row (where parked characters stand, .7 under their slots) and no more of the screen.
        dockAreas = new[] { -1, 1 }.Select(side => {
            var area = Receiver<CharacterSelectionDetector>(side < 0 ? "DockAreaLeft" : "DockAreaRight", dock.bottomAnchor,
                new Vector3(side * 1.2f, -.5f, 0), new Vector3(2.4f, 1, 1));
            area.dock = dock;
            area.positionDelta = side;
            return area;
        }).ToArray();
        dock.slider = dock.dockButton.gameObject.AddComponent<CharacterSelectionDockSlider>();
        dock.slider.selectionDock = dock;
        dock.slider.dockTransform = dock.transform;
        dock.slider.dragger = Node("Dragger", dock.dockButton).transform;
        Box(dock.dockButton.gameObject, Vector3.one * .5f);
        ui.characterSelectionDock = dock;

        game = Add<GameDelegate>(r, "GameDelegate");
        game.GameTitle = title;
        game.touchRaycaster = camera.gameObject.AddComponent<PhysicsRaycaster>();
        game.touchRaycaster2D = camera.gameObject.AddComponent<Physics2DRaycaster>();
        game.mainCamera = blur;
        game.characterSelectionDock = dock;
        var intro = game.gameObject.AddComponent<Introduction>();
        intro.cameraTransform = camera.transform;
        intro.dockSlider = dock.slider;
        intro.introductionGroup = Node("IntroductionGroup", r);
        intro.hospitalFacade = Node("HospitalFacade", intro.introductionGroup.transform, new Vector3(0, 0, -6)).transform;
        intro.hospitalDoorL = Node("HospitalDoorL", intro.hospitalFacade, new Vector3(-1, 0, 0)).transform;
        intro.hospitalDoorR = Node("HospitalDoorR", intro.hospitalFacade, new Vector3(1, 0, 0)).transform;
        intro.closeDoorClip = Clip("CloseDoor");
        intro.startingLocationAfterIntroduction = lobby;

        playButton.onClick.AddListener(game.PlayGame);
        playButton.onClick.AddListener(gameManager.PlayGame);
        ui.lockFullVersion.gameObject.AddComponent<Button>().onClick.AddListener(game.OnBuyFullVersionButtonTap);
    }

    /// <summary> Activates the scene, as Unity does when it has loaded it, and runs its first frame. </summary>
    public MainScene Load() {
        root.SetActive(true);
        Engine.Step();
        return this;
    }

    /// <summary> Taps the title's Play button and runs the introduction until the game is playing. </summary>
    public MainScene Play() {
        Engine.Run(2.5f);
        Tap(playButton.gameObject);
        Engine.Run(gameManager.introductionDuration + .5f);
        return this;
    }

    // ---------- Building blocks

    public static GameObject Node(string name, Transform parent, Vector3 localPosition = default, int layer = 0) {
        var g = new GameObject(name) { layer = layer };
        g.transform.SetParent(parent, false);
        g.transform.localPosition = localPosition;
        return g;
    }

    public static T Add<T>(Transform parent, string name, Vector3 localPosition = default) where T : Component =>
        Node(name, parent, localPosition).AddComponent<T>();

    public static RectTransform Ui(Transform parent, string name) {
        var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        t.SetParent(parent, false);
        return t;
    }

    public static BoxCollider Box(GameObject g, Vector3 size) {
        var box = g.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    /// <summary> A blank clip: nothing is heard here, but the game's choice of clip can be seen. </summary>
    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary> Gives every unset AudioClip field of the component a blank clip named after the field. </summary>
    public static T FillClips<T>(T component) where T : Component {
        foreach (var f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.FieldType == typeof(AudioClip)))
            if (f.GetValue(component) == null) f.SetValue(component, Clip(f.Name));
        return component;
    }

    /// <summary> A room: its LocationNavigationController with the "Interactables" group its props go in, and its
    /// floor, a surface (layer 14) whose top is at the room's height. </summary>
    public LocationNavigationController Location(string name, Vector3 position) {
        var location = Add<LocationNavigationController>(root.transform, name, position);
        Node("Interactables", location.transform);
        Box(Node("Floor", location.transform, default, 14), new Vector3(20, 10, 20)).center = new Vector3(0, -5, 0);
        location.locationCameraPosition = camera.transform.localPosition + position;
        location.locationCameraRotation = new Vector3(22, 0, 0);
        location.visibleLocations = new LocationNavigationController[0];
        return location;
    }

    /// <summary> A prop the player can drag, laid out as the game's Interactable expects: a rigidbody, its surface
    /// and between-interactables colliders, its View, and a TouchDetector on the touch layer (8). </summary>
    public static Interactable Prop(string name, Transform parent, Vector3 localPosition, params Type[] properties) {
        var g = Node(name, parent, localPosition);
        g.AddComponent<Rigidbody>();
        var interactable = g.AddComponent<Interactable>();
        foreach (var p in properties) g.AddComponent(p);
        Box(Node("SurfaceCollider", g.transform), Vector3.one * .4f);
        Box(Node("BetweenInteractablesCollider", g.transform), Vector3.one * .4f);
        Node("View", g.transform);
        Box(Node("TouchDetector", g.transform, default, 8), Vector3.one * .5f);
        return interactable;
    }

    /// <summary> A receiver: a holder with an "AreaDetector" child on the receivers' layer (13) carrying T. </summary>
    public static T Receiver<T>(string name, Transform parent, Vector3 localPosition, Vector3 size) where T : Component {
        var holder = Node(name, parent, localPosition);
        var area = Node("AreaDetector", holder.transform, default, 13);
        Box(area, size);
        return area.AddComponent<T>();
    }

    /// <summary> A character laid out as the game's character prefabs are: an Interactable with the character's
    /// components, an animated View holding its body containers, a touch detector on each limb and a receiver
    /// (layer 13) on each body part that props are offered to. </summary>
    public static CharacterProperty Character(string name, Transform parent, Vector3 localPosition, CharacterAge age,
            CharacterGender gender = CharacterGender.Male, CharacterSpecies species = CharacterSpecies.Human) {
        var interactable = Prop(name, parent, localPosition, typeof(CharacterProperty), typeof(CharacterStateController),
            typeof(CharacterVoices), typeof(CharacterTouchEvents), typeof(CharacterOutfit), typeof(CharacterAppearance), typeof(CharacterDisease));
        var c = interactable.GetComponent<CharacterProperty>();
        c.characterAge = age; c.characterGender = gender; c.characterSpecies = species;
        var view = interactable.transform.Find("View");
        view.gameObject.AddComponent<Animator>();
        Transform Part(string part, float y, params string[] children) {
            var t = Node(part, view, new Vector3(0, y, 0)).transform;
            foreach (var child in children) Node(child, t);
            return t;
        }
        c.containerHip = Part("Hip", .5f, "Character_Brief");
        c.containerBody = Part("Body", .8f, "Character_Shirt_Default");
        c.containerArmUpL = Part("ArmUpL", .9f, "Character_Shirt_Default_Sleeve_L");
        c.containerArmDwL = Part("ArmDwL", .7f);
        c.containerHandL = Part("HandL", .6f);
        c.containerArmUpR = Part("ArmUpR", .9f, "Character_Shirt_Default_Sleeve_R");
        c.containerArmDwR = Part("ArmDwR", .7f);
        c.containerHandR = Part("HandR", .6f);
        // Facing the camera, the character holds its left hand on the screen's right.
        c.containerHandL.localPosition += Vector3.right * .35f;
        c.containerHandR.localPosition += Vector3.left * .35f;
        c.containerHead = Part("Head", 1.3f);
        c.containerEyesNormal = Part("EyesNormal", 1.35f, "Color0", "Color1");
        c.containerEyesSmile = Part("EyesSmile", 1.35f);
        c.containerEyesSuprise = Part("EyesSurprise", 1.35f);
        c.containerEyesSick = Part("EyesSick", 1.35f, "Color0", "Color1");
        foreach (var eyes in new[] { c.containerEyesSmile, c.containerEyesSuprise, c.containerEyesSick }) eyes.gameObject.SetActive(false);
        c.containerMouth = Part("Mouth", 1.2f);
        c.containerMouthSick = Part("MouthSick", 1.2f, "Skin0", "Skin1", "Skin2");
        c.containerHair = Part("Hair", 1.5f, "Haircut0", "Haircut1");
        c.containerBeard = Part("Beard", 1.2f, "Beard0", "Beard1");
        foreach (Transform group in new[] { c.containerHair, c.containerBeard })
            foreach (Transform style in group) { Node("Color0", style); Node("Color1", style); }
        c.containerLegUpL = Part("LegUpL", .4f); c.containerLegDwL = Part("LegDwL", .2f); c.containerFootL = Part("FootL", 0);
        c.containerLegUpR = Part("LegUpR", .4f); c.containerLegDwR = Part("LegDwR", .2f); c.containerFootR = Part("FootR", 0);
        var outfit = c.GetComponent<CharacterOutfit>();
        outfit.torsoGroup = Part("Torso", .8f);
        c.GetComponent<CharacterAppearance>().skinGroups = new[] { Part("Skin", .8f, "Skin0", "Skin1", "Skin2") };
        var parts = new[] { (CharacterBodyPart.LeftArm, c.containerHandL), (CharacterBodyPart.RightArm, c.containerHandR),
            (CharacterBodyPart.Head, c.containerHead), (CharacterBodyPart.Face, Part("Face", 1.2f)), (CharacterBodyPart.WholeBody, c.containerBody) };
        c.touchDetectors = new Collider[parts.Length];
        for (int i = 0; i < parts.Length; i++) {
            var (part, container) = parts[i];
            var detector = Node(part + "TouchDetector", container, default, 8);
            detector.AddComponent<CharacterExtremityTouchDetector>().detectorBodyPart = part;
            c.touchDetectors[i] = Box(detector, Vector3.one * .2f);
            var receiver = Node(part + "Receiver", container, default, 13);
            Box(receiver, Vector3.one * .25f);
            receiver.AddComponent<CharacterExtremityReceiver>().receiverBodyPart = part;
        }
        return c;
    }

    /// <summary> A seat: a CharacterCaptor on an area detector, with one spot for each age given, the place the
    /// character sits in, and the touch detector the player drags a seated character off with. </summary>
    public static CharacterCaptor Seat(string name, Transform parent, Vector3 localPosition, CharacterState state, params CharacterAge[] ages) {
        var captor = Receiver<CharacterCaptor>(name, parent, localPosition, Vector3.one);
        captor.characterSpots = ages.Select(age => {
            var spot = ScriptableObject.CreateInstance<CharacterCaptorSpot>();
            spot.characterAge = age;
            spot.characterState = state;
            return spot;
        }).ToArray();
        captor.transformParentWhenCaptured = Node("Seated", captor.transform.parent).transform;
        Box(Node("TouchDetector", captor.transform, default, 8), Vector3.one).gameObject.AddComponent<CharacterCaptorTouchDetector>();
        return captor;
    }

    // ---------- Touches, delivered as Unity's EventSystem does after its raycast

    /// <summary> A world object is touched through its enabled collider and the camera's physics raycaster, which
    /// the game turns off outside play; UI elements (RectTransforms) are touchable while shown. </summary>
    public static bool Touchable(GameObject g) => g.activeInHierarchy && (g.transform is RectTransform
        || g.GetComponents<Collider>().Any(c => c.enabled) && UnityEngine.Object.FindObjectsOfType<PhysicsRaycaster>().Any(r => r.enabled));

    static PointerEventData Press(GameObject touched, Vector2 position) => new PointerEventData(null) {
        position = position, pressPosition = position,
        pointerPressRaycast = new RaycastResult { gameObject = touched, worldPosition = touched.transform.position },
        pointerPress = ExecuteEvents.GetEventHandler<IPointerClickHandler>(touched) ?? ExecuteEvents.GetEventHandler<IDragHandler>(touched),
        pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(touched),
    };

    public static Vector2 ScreenPoint(Vector3 world) => Camera.main.WorldToScreenPoint(world);

    /// <summary> A tap without drag: a click on the nearest handler upward from the touched object. </summary>
    public static bool Tap(GameObject touched) {
        if (!Touchable(touched)) return false;
        var data = Press(touched, ScreenPoint(touched.transform.position));
        bool handled = ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
        Engine.Step();
        return handled;
    }

    /// <summary> Drags from the touched object to a screen point: the finger moves over the first half of the
    /// frames and rests for the second half, one frame each, then lifts. </summary>
    public static PointerEventData DragToScreen(GameObject touched, Vector2 to, int frames = 30) {
        var data = Grab(touched, to, frames, true);
        if (data != null) Lift(data);
        return data;
    }

    /// <summary> Touches the object, begins a drag and moves the finger to a screen point as Hold does, without
    /// lifting it; null when the object can't be touched. </summary>
    public static PointerEventData Grab(GameObject touched, Vector2 finger, int frames = 20, bool glide = false) {
        if (!Touchable(touched)) return null;
        var data = Press(touched, ScreenPoint(touched.transform.position));
        data.dragging = true;
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
        Hold(data, finger, frames, glide);
        return data;
    }

    /// <summary> Puts the held finger on a screen point, or glides it there over the first half of the frames, and
    /// rests there: a drag event and a frame each frame. </summary>
    public static void Hold(PointerEventData data, Vector2 finger, int frames = 20, bool glide = false) {
        var from = data.position;
        for (int i = 1; i <= frames; i++) {
            var p = glide ? from + (finger - from) * Mathf.Min(1, i / (frames * .5f)) : finger;
            data.delta = p - data.position;
            data.position = p;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            Engine.Step();
        }
    }

    public static void Lift(PointerEventData data) {
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        Engine.Step();
    }

    /// <summary> Where the finger is when the game holds a dragged prop over a world point: 6% of the screen below. </summary>
    public static Vector2 Over(Vector3 world) => ScreenPoint(world) - new Vector2(0, Screen.height * .06f);

    /// <summary> Drags a prop over a world point and drops it there. </summary>
    public static PointerEventData DragOver(GameObject touched, Vector3 world, int frames = 30) =>
        DragToScreen(touched, Over(world), frames);
}
