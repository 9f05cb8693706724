/*
 * Drives the hospital scene through moves from room to room. It checks where the camera, the
 * rooms, the characters and the props end up afterwards. Each test builds its extra rooms, doors,
 * receivers and components on the shared scene before calling scene.Load().Play(), so every
 * component starts with its fields already set. Ward and Door make a second room with a door each
 * way, so Go on the lobby door and then on the UI back button is a round trip. Go taps and then
 * runs the engine for two seconds, and the asserts after it expect the transition to be over by
 * then. Results are read from navigation.actualLocation, each room's locationCharacters and the
 * parents of the transforms that moved.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class NavigationTests : GameTest {
    [Fact]
    public void DoorTapFliesCameraToRoomWithTouchLockedMeanwhile() {
        // The ward lies ten units along x from the lobby, and door is the lobby's button leading
        // into it.
        var (ward, door) = Ward();
        // Adds a transition step that moves the door itself to Vector3.right. The later check of
        // door.transform.localPosition shows that extra transition components on a button run
        // together with the horizontal move that Door already adds.
        var leaf = door.gameObject.AddComponent<NavigationButtonTransitionMoveTarget>();
        leaf.target = door.transform;
        leaf.targetPositionOnTransition = Vector3.right;
        var clip = door.gameObject.AddComponent<NavigationButtonPlayClip>();
        clip.audioClip = MainScene.Clip("DoorOpens");
        scene.Load().Play();
        // The dock is opened first so that the test can see the door tap close it again.
        MainScene.Tap(scene.dock.dockButton.gameObject);
        Assert.True(scene.dock.slider.dockOpened);

        // Checked right after the tap, before any engine time passes. Touch raycasting, dragging
        // and the open dock must all be off, and the single OR fails if any one of them is still
        // on.
        MainScene.Tap(door.gameObject);
        Assert.False(scene.game.touchRaycaster.enabled || scene.game.allowDrag || scene.dock.slider.dockOpened);
        // Two seconds covers the door's 0.5 s delayForNextTransition and the camera flight, after
        // which input must be back on.
        Engine.Run(2);

        // The camera only has to be within 0.01 units of ward.locationCameraPosition, not exactly
        // on it.
        Assert.True((scene.camera.transform.localPosition - ward.locationCameraPosition).magnitude < .01f);
        Assert.True(scene.game.touchRaycaster.enabled && scene.game.allowDrag);
        // On arrival the ward is active, the lobby is hidden and the UI back button is shown.
        Assert.True(ward.gameObject.activeSelf && !scene.lobby.gameObject.activeSelf);
        Assert.True(scene.ui.backLocationButton.gameObject.activeSelf);
        Assert.Equal(Vector3.right, door.transform.localPosition);
        Assert.Contains(clip.audioClip, Engine.playedClips);
    }

    [Fact]
    public void BackButtonFadesAndTakesPlayerBack() {
        var (ward, door) = Ward();
        scene.Load().Play();
        Go(door.gameObject);
        var back = scene.ui.backLocationButton;
        // After three more seconds in the ward, the back button's image is expected at half alpha,
        // compared to two decimals.
        Engine.Run(3);
        Assert.Equal(.5f, back.buttonImage.color.a, 2);

        // Ward gave the ward a backLocationNavigationButton that leads to the lobby. Tapping the
        // UI back button must end in the lobby, with the button hidden and its alpha at 0.
        Go(back.gameObject);

        Assert.Same(scene.lobby, scene.navigation.actualLocation);
        Assert.True(scene.lobby.gameObject.activeSelf && !ward.gameObject.activeSelf);
        Assert.False(back.gameObject.activeSelf);
        Assert.Equal(0, back.buttonImage.color.a, 2);
    }

    [Fact]
    public void MovementCallsShowRoomsNotifyAndPostTimeSpent() {
        var (ward, _) = Ward();
        // Side sits fourteen units along x. Putting it in ward.visibleLocations is what
        // SetNextLocationVisible is expected to show together with the ward.
        var side = scene.Location("Side", new Vector3(14, 0, 0));
        ward.visibleLocations = new[] { side };
        scene.Load().Play();
        var nav = scene.navigation;
        int ended = 0;
        // Counts how often navigationMovementEnded is raised; the test expects exactly one call
        // for one movement.
        nav.navigationMovementEnded += () => ended++;

        // Calls the movement steps directly, in the order a door uses them: start toward the ward,
        // ask for a horizontal destination of 20, show the next location, then end.
        nav.NavigationMovementStart(ward);
        nav.UseHorizontalDestinationOnNextMovement(20);
        nav.SetNextLocationVisible();
        nav.NavigationMovementEnd();
        // Touch is still off right after NavigationMovementEnd, because the movement only finishes
        // once engine time runs; 1.1 s of it follows.
        Assert.False(scene.game.touchRaycaster.enabled);
        Engine.Run(1.1f);

        // The expected x is ward.locationMaxScroll, not the raw 20 passed in, so the horizontal
        // destination ends at the room's scroll limit.
        Assert.Equal(ward.locationMaxScroll, scene.camera.transform.localPosition.x, 2);
        Assert.True(ward.gameObject.activeSelf && side.gameObject.activeSelf && !scene.lobby.gameObject.activeSelf);
        Assert.True(ended == 1 && scene.game.touchRaycaster.enabled);
        // Assert.Single with a predicate needs exactly one TimeSpentInRoom event whose Location is
        // "Ward"; it fails on none and on two.
        Assert.Single(scene.gameManager.analyticsKit.postedEvents, e => e.Key == "TimeSpentInRoom" && (string)e.Value["Location"] == "Ward");
    }

    /// <summary>
    /// Each row gives the controller component, whether the lobby may scroll, the horizontal drag
    /// in pixels and the expected camera x. With scrolling allowed, -150 pixels gives 1.5 and -600
    /// gives 6, which is 100 pixels per unit with the camera moving against the drag.
    /// FullVersionScrollNavigation with scrolling off leaves the camera at 0.
    /// </summary>
    [Theory]
    [InlineData(typeof(LocationNavigationTouch), true, -150, 1.5f)]
    [InlineData(typeof(FullVersionScrollNavigation), true, -600, 6)]
    [InlineData(typeof(FullVersionScrollNavigation), false, -150, 0)]
    public void DraggingBackgroundScrollsCameraWithinLimits(Type touch, bool allowScroll, float dx, float x) {
        scene.lobby.allowScroll = allowScroll;
        // A 20-unit-wide wall at z 4 gives the drag a surface that the background controller sits
        // on.
        var wall = MainScene.Node("Wall", scene.lobby.transform, new Vector3(0, 2, 4));
        MainScene.Box(wall, new Vector3(20, 6, .1f));
        // Only LocationNavigationTouch has a locationNavigationController field to point at the
        // lobby, so the pattern match skips the FullVersionScrollNavigation rows.
        if (wall.AddComponent(touch) is LocationNavigationTouch t) t.locationNavigationController = scene.lobby;
        scene.Load().Play();

        MainScene.DragToScreen(wall, MainScene.ScreenPoint(wall.transform.position) + new Vector2(dx, 0));

        // The expected x is capped at lobby.locationMaxScroll, so the -600 row really checks
        // min(6, max scroll).
        Assert.Equal(Mathf.Min(x, scene.lobby.locationMaxScroll), scene.camera.transform.localPosition.x, 2);
    }

    [Fact]
    public void PropHeldAtScreenEdgeScrollsCameraUpItsRamp() {
        scene.lobby.allowScroll = true;
        // Sets a ramp from camera x -2 (y 6) to x 2 (y 5). With the camera pushed to the lobby's
        // minimum scroll, the expected y is the value 6 at the min end.
        var ramp = scene.lobby.gameObject.AddComponent<LocationCameraVerticalMovement>();
        ramp.minCameraHorizontalPosition = -2;
        ramp.verticalPositionOnMin = 6;
        ramp.maxCameraHorizontalPosition = 2;
        ramp.verticalPositionOnMax = 5;
        var box = MainScene.Prop("Box", PropsOf(scene.lobby), new Vector3(0, .5f, 0));
        scene.Load().Play();

        // Drags the box to 20 pixels from the left edge of the screen. Holding a prop there is
        // expected to scroll the camera down to lobby.locationMinScroll.
        MainScene.DragToScreen(box.touchDetector, new Vector2(20, 540), 150);

        Assert.Equal(scene.lobby.locationMinScroll, scene.camera.transform.localPosition.x, 3);
        Assert.Equal(6, scene.camera.transform.localPosition.y, 3);
    }

    [Fact]
    public void CharacterStartsListedInItsRoomAndSeatedInItsCaptor() {
        var bench = MainScene.Seat("Bench", scene.lobby.transform, new Vector3(1, 0, 1), CharacterState.Seated, CharacterAge.Adult);
        // Resident sets characterCaptor to the bench. On play the bench must capture Ann's
        // interactable and reparent her under transformParentWhenCaptured.
        var ann = Resident(bench);
        scene.Load().Play();

        Assert.Contains(ann, scene.lobby.locationCharacters);
        Assert.Same(ann.interactable, bench.characterCaptured);
        Assert.Same(bench.transformParentWhenCaptured, ann.transform.parent);
    }

    [Fact]
    public void CharacterHeldOnTransferSpotIsCarriedIntoNextRoom() {
        var (ward, door) = Ward();
        // Marks the ward as free, so entering it does not depend on the full-version purchase
        // tested in TransferIntoPaidRoomNeedsFullVersionBought.
        scene.ui.freeLocations = new[] { ward };
        var spot = Transfer(door);
        var ann = Resident();
        // A second finger holds Bob on another spot: both ride along and both are let go in the ward.
        var spot2 = Transfer(door);
        // Transfer puts every spot at the same point, so the second spot's parent is moved to (-2,
        // 1, 0) to keep the two apart.
        spot2.transform.parent.localPosition = new Vector3(-2, 1, 0);
        // Resident names every character "Ann"; the two characters are told apart only by the
        // references ann and bob.
        var bob = Resident();
        scene.Load().Play();

        MainScene.Grab(ann.interactable.touchDetector, MainScene.Over(spot.transform.position), 20);
        MainScene.Grab(bob.interactable.touchDetector, MainScene.Over(spot2.transform.position), 20);
        // Three seconds lets the door transition started from the spots finish. Each character
        // must then be under ward.interactablesGroup, be moved from the lobby's character list to
        // the ward's, and have its touch detector active again.
        Engine.Run(3);

        Assert.Same(ward, scene.navigation.actualLocation);
        foreach (var c in new[] { ann, bob }) {
            Assert.Same(ward.interactablesGroup, c.transform.parent);
            Assert.Same(ward, c.characterLocation);
            Assert.Contains(c, ward.locationCharacters);
            Assert.DoesNotContain(c, scene.lobby.locationCharacters);
            Assert.True(c.interactable.touchDetector.activeSelf);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TransferIntoPaidRoomNeedsFullVersionBought(bool buy) {
        var (ward, door) = Ward();
        var spot = Transfer(door);
        var ann = Resident();
        scene.Load().Play();
        // Buys the full version after purchases are approved: tap the full-version lock, then the
        // buy button, then GateAnswer(true).
        if (buy) {
            AppStore.ApprovePurchases();
            MainScene.Tap(scene.ui.lockFullVersion.gameObject);
            MainScene.Tap(scene.buyButton.gameObject);
            MainScene.Tap(GateAnswer(true));
        }

        // Without the purchase, Ann and the player both stay in the lobby; with it, both end in
        // the ward and CheckIfIsAllowedToEnter returns true.
        MainScene.DragOver(ann.interactable.touchDetector, spot.transform.position, 140);
        Engine.Run(2);

        Assert.Equal(buy, ward.CheckIfIsAllowedToEnter());
        Assert.Same(buy ? ward : scene.lobby, ann.characterLocation);
        Assert.Same(buy ? ward : scene.lobby, scene.navigation.actualLocation);
    }

    [Fact]
    public void WheelchairRidesWithCameraAndItsPatientJoinsNextRoom() {
        var (ward, door) = Ward();
        scene.ui.freeLocations = new[] { ward };
        var spot = Transfer(door);
        var chair = MainScene.Prop("Wheelchair", PropsOf(scene.lobby), new Vector3(-1, .5f, 0));
        var seat = MainScene.Seat("ChairSeat", chair.transform, Vector3.zero, CharacterState.Seated, CharacterAge.Adult);
        // AllowInteractableTransfer links the chair to its seat, so moving the chair to the spot
        // is expected to carry the seated Ann along.
        chair.gameObject.AddComponent<AllowInteractableTransfer>().characterCaptor = seat;
        var ann = Resident(seat);
        scene.Load().Play();

        MainScene.DragOver(chair.touchDetector, spot.transform.position, 120);
        // While the transition runs, the chair hangs under navigation.sceneCommonGroup and not
        // under either room. After two seconds it must be under the ward's interactablesGroup.
        Assert.Same(scene.navigation.sceneCommonGroup.transform, chair.transform.parent);
        Engine.Run(2);

        Assert.Same(ward.interactablesGroup, chair.transform.parent);
        // Ann stays seated in the chair's seat and is listed as a ward character.
        Assert.Same(seat.transformParentWhenCaptured, ann.transform.parent);
        Assert.Same(ward, ann.characterLocation);
        Assert.Contains(ann, ward.locationCharacters);
    }

    [Fact]
    public void ElevatorTakesSeatedRiderToTheChosenFloor() {
        var (floor1, _) = Ward();
        // One shared cabin serves both floors: the lobby is floor 0 and the ward is floor 1.
        var cabin = MainScene.Add<ElevatorContent>(scene.lobby.transform, "Cabin");
        var ground = Elevator(scene.lobby, 0, cabin);
        var upstairs = Elevator(floor1, 1, cabin);
        var spot = MainScene.Seat("LeftSpot", cabin.transform, new Vector3(-.5f, 0, 0), CharacterState.Idle, CharacterAge.Adult);
        spot.gameObject.AddComponent<ElevatorCaptorEvents>().elevatorContent = cabin;
        var button = Door(cabin.transform, floor1);
        // The cabin's button to floor1 also carries NavigationButtonPreTransitionSetElevatorFloor,
        // which links the elevator floor to this navigation.
        button.gameObject.AddComponent<NavigationButtonPreTransitionSetElevatorFloor>();
        var ann = Resident();
        scene.Load().Play();
        // Seats Ann on the cabin spot before the ride starts.
        MainScene.DragOver(ann.interactable.touchDetector, spot.transform.position);
        // Forgets the clips heard during setup, so the elevatorOnFloor check only sees sounds from
        // the ride.
        Engine.playedClips.Clear();

        Go(button.gameObject);
        // Half a second on top of the two seconds that Go already ran.
        Engine.Run(.5f);

        // The lobby's left door is expected at x 0, and the lobby shaft's lit button is expected
        // at the position of elevatorOffButtons[1].
        Assert.Equal(0, ground.leftDoor.localPosition.x, 2);
        Assert.Equal(ground.elevatorOffButtons[1].transform.localPosition, ground.elevatorOnButton.localPosition);
        // The cabin must now hang under the upstairs shaft with Ann still inside it, and the
        // upstairs left door is expected at x -1.77.
        Assert.Same(upstairs.leftDoor.parent, cabin.transform.parent);
        Assert.True(ann.transform.IsChildOf(cabin.transform));
        Assert.Contains(scene.sound.elevatorOnFloor, Engine.playedClips);
        Assert.Equal(-1.77f, upstairs.leftDoor.localPosition.x, 2);
        Assert.Same(floor1, ann.characterLocation);
        Assert.DoesNotContain(ann, scene.lobby.locationCharacters);
    }

    [Fact]
    public void RiderOnElevatorSpotLocksStretcherAndWheelchairBaysUntilTakenOut() {
        var spot = MainScene.Seat("LeftSpot", scene.lobby.transform, new Vector3(1, 0, 1), CharacterState.Idle, CharacterAge.Adult);
        var receiver = spot.gameObject.AddComponent<ElevatorCharacterReceiver>();
        receiver.elevatorStretcherStorage = MainScene.Add<ElevatorStretcherStorage>(scene.lobby.transform, "StretcherBay");
        receiver.elevatorWheelchairStorage = MainScene.Add<ElevatorWheelchairStorage>(scene.lobby.transform, "WheelchairBay");
        // Locker builds a LogicLockerCollider on each bay; the chained assignment stores it in the
        // storage and also keeps it for the asserts.
        var stretcherBay = receiver.elevatorStretcherStorage.elevatorStretcherStorageLogicLocker = Locker(receiver.elevatorStretcherStorage.gameObject);
        var chairBay = receiver.elevatorWheelchairStorage.elevatorWheelChairStorageLogicLocker = Locker(receiver.elevatorWheelchairStorage.gameObject);
        var ann = Resident();
        scene.Load().Play();

        // Seating Ann on the receiver spot must turn off both bays' target colliders.
        MainScene.DragOver(ann.interactable.touchDetector, spot.transform.position);
        Assert.False(stretcherBay.targetCollider.enabled || chairBay.targetCollider.enabled);

        // Dragging the spot's own CharacterCaptorTouchDetector to screen point (300, 300) takes
        // Ann out, and both colliders must be on again.
        MainScene.DragToScreen(spot.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject, new Vector2(300, 300));
        Assert.True(stretcherBay.targetCollider.enabled && chairBay.targetCollider.enabled);
    }

    [Fact]
    public void LeavingClosesOpenWcDoorAndHidesWcUntilReturn() {
        var (_, door) = Ward();
        var wc = MainScene.Node("WC", scene.lobby.transform);
        var wcDoor = MainScene.Node("WcDoor", wc.transform, new Vector3(3, 1, 1));
        MainScene.Box(wcDoor, Vector3.one);
        var slide = wcDoor.AddComponent<FeedbackActionMoveTransform>();
        slide.target = wcDoor.transform;
        // Gives the pre-transition close step the WC door's tap reaction, its move action, the WC
        // group and the lobby it belongs to.
        var close = door.gameObject.AddComponent<NavigationButtonPreTransitionCloseWC>();
        close.wcDoorTapReaction = wcDoor.AddComponent<TapReaction>();
        close.wcDoorMoveTransform = slide;
        close.wcGroup = wc;
        close.locationNavigationController = scene.lobby;
        scene.Load().Play();
        // Tapping the WC door first turns its slide on, so that there is an open door for leaving
        // to close.
        MainScene.Tap(wcDoor);

        Go(door.gameObject);
        // Leaving must turn the slide off and hide the WC group; coming back shows the group
        // again.
        Assert.False(slide.isEnabled || wc.activeSelf);
        Go(scene.ui.backLocationButton.gameObject);
        Assert.True(wc.activeSelf);
    }

    [Fact]
    public void DisposedMedicineIsBackInItsCabinetWhenRoomIsEnteredAgain() {
        var (_, door) = Ward();
        var cabinet = Shelf("Cabinet");
        var respawn = cabinet.gameObject.AddComponent<RespawnMedicineOnStorage>();
        respawn.locationNavigationController = scene.lobby;
        respawn.respawner = MainScene.Add<Respawner>(scene.lobby.transform, "Respawner");
        // The pills start under the respawner, and SetParentOnDisposeEvent also sends them back
        // there when they are disposed.
        var pills = Disposable("Pills", respawn.respawner.transform);
        scene.Load().Play();
        pills.disposable.Dispose();

        // A round trip out of the lobby and back in is what makes the respawn happen.
        Go(door.gameObject);
        Go(scene.ui.backLocationButton.gameObject);

        // The cabinet has one small slot from Shelf, and the pills must be back in that first slot
        // and active.
        Assert.True(pills.gameObject.activeSelf && pills.storable.isStored);
        Assert.Same(cabinet.destinationSmall.GetChild(0), pills.transform.parent);
    }

    [Fact]
    public void RestaurantDisplayRestocksUsedDishesWhenEntered() {
        var (_, door) = Ward();
        var display = scene.lobby.gameObject.AddComponent<RestaurantDisplayController>();
        display.locationNavigationController = scene.lobby;
        display.disposedDishesGroup = MainScene.Node("UsedDishes", scene.lobby.transform).transform;
        // Two displays, each with one small slot.
        display.displayStorages = new[] { Shelf("Display0"), Shelf("Display1") };
        var soup = Disposable("Soup", display.disposedDishesGroup);
        var pie = Disposable("Pie", display.disposedDishesGroup);
        scene.Load().Play();
        soup.disposable.Dispose();
        pie.disposable.Dispose();

        Go(door.gameObject);
        Go(scene.ui.backLocationButton.gameObject);

        Assert.True(soup.storable.isStored && pie.storable.isStored);
        // Each single-slot display must end with exactly one stored dish, so the two used dishes
        // are spread out one per display.
        Assert.Equal(new[] { 1, 1 }, display.displayStorages.Select(d => d.numInteractablesStored));
    }

    // ---------- Helpers

    /// <summary> A ward beside the lobby, a door to it in the lobby and a way back that the back button taps. </summary>
    (LocationNavigationController, NavigationButton) Ward() {
        var ward = scene.Location("Ward", new Vector3(10, 0, 0));
        ward.allowScroll = true;
        // Camera distance limits for the ward, between 8 and 12.
        ward.locationMinCameraDistance = 8;
        ward.locationMaxCameraDistance = 12;
        // The ward's back button is a Door placed inside the ward that leads to the lobby, while
        // the returned door sits in the lobby and leads to the ward.
        ward.backLocationNavigationButton = Door(ward.transform, scene.lobby);
        return (ward, Door(scene.lobby.transform, ward));
    }

    /// <summary> A door: the camera slides sideways, then the next room is shown. </summary>
    static NavigationButton Door(Transform at, LocationNavigationController to) {
        var g = MainScene.Node("DoorTo" + to.name, at, new Vector3(1, 1, 2));
        MainScene.Box(g, Vector3.one);
        var button = g.AddComponent<NavigationButton>();
        button.buttonLocation = to;
        // The 0.5 s delayForNextTransition is part of what the two-second waits after a door tap
        // must cover.
        g.AddComponent<NavigationButtonTransitionHorizontalMovement>().delayForNextTransition = .5f;
        g.AddComponent<NavigationButtonTransitionSetNextLocationVisible>();
        return button;
    }

    /// <summary>
    /// Props sit under the room's child named Interactables; Transform.Find returns null if the
    /// room has no such child.
    /// </summary>
    static Transform PropsOf(LocationNavigationController room) => room.transform.Find("Interactables");

    /// <summary> An adult who belongs to the lobby, seated in the captor if one is given. </summary>
    CharacterProperty Resident(CharacterCaptor captor = null) {
        // Every resident gets the same name and starting point in the lobby's props; the caller
        // tells them apart by reference.
        var c = MainScene.Character("Ann", PropsOf(scene.lobby), new Vector3(-1, .5f, -1), CharacterAge.Adult);
        c.characterLocation = scene.lobby;
        c.characterCaptor = captor;
        return c;
    }

    TransferCharacterToLocation Transfer(NavigationButton door) {
        // Every spot is named ToWard and placed at (2, 1, 0) in the lobby, whichever door it is
        // given.
        var spot = MainScene.Receiver<TransferCharacterToLocation>("ToWard", scene.lobby.transform, new Vector3(2, 1, 0), Vector3.one);
        spot.navigationButton = door;
        return spot;
    }

    static ElevatorController Elevator(LocationNavigationController floor, int num, ElevatorContent cabin) {
        // The ElevatorController goes on the room object, and its doors and buttons hang under an
        // Elevator child at z 3.
        var e = floor.gameObject.AddComponent<ElevatorController>();
        var shaft = MainScene.Node("Elevator", floor.transform, new Vector3(0, 0, 3)).transform;
        e.leftDoor = MainScene.Node("DoorL", shaft).transform;
        e.rightDoor = MainScene.Node("DoorR", shaft).transform;
        e.floorNum = num;
        e.elevatorContent = cabin;
        e.elevatorOnButton = MainScene.Node("Lit", shaft).transform;
        // The two off buttons sit one and two units up, so the elevator test can tell by position
        // which one the lit button moved to.
        e.elevatorOffButtons = new[] { MainScene.Node("Off0", shaft, Vector3.up), MainScene.Node("Off1", shaft, Vector3.up * 2) };
        return e;
    }

    ReceiverStorage Shelf(string name) {
        var shelf = MainScene.Receiver<ReceiverStorage>(name, scene.lobby.transform, new Vector3(-2, 1, 1), Vector3.one);
        // Slots is called with a count of 1, so each shelf made here holds a single small item.
        shelf.destinationSmall = Slots(shelf.transform, "Small", 1);
        return shelf;
    }

    /// <summary> A small storable that goes to the given group when disposed. </summary>
    Interactable Disposable(string name, Transform disposedGroup) {
        var item = MainScene.Prop(name, PropsOf(scene.lobby), new Vector3(1, .5f, -1),
            typeof(StorableProperty), typeof(DisposableProperty), typeof(SetParentOnDisposeEvent));
        item.GetComponent<StorableProperty>().size = StorableSize.Small;
        // Disposing the item reparents it under disposedGroup, which is where the respawner or the
        // used-dishes group picks it up.
        item.GetComponent<SetParentOnDisposeEvent>().parent = disposedGroup;
        return item;
    }

    /// <summary>
    /// Taps and then runs the engine for two seconds, enough for a whole door transition.
    /// </summary>
    static void Go(GameObject button) {
        MainScene.Tap(button);
        Engine.Run(2);
    }
}
