/*
 * Drives the character dock through a built main scene: opening and closing it by tap, swipe or
 * room change, scrolling its row of character slots, pulling a character out of a slot into the
 * current room and dropping one back in, and unlocking locked characters through the buy screen,
 * parental gate and store. Residents and their slots are made first. Play or Open then loads and
 * plays the scene and runs the engine. Swipe and the MainScene helpers feed pointer input in
 * screen pixels, and the assertions read transforms, active flags and Engine.playedClips.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DockTests : GameTest {
    [Fact]
    public void TappingTheHandleOpensTheDockOnOtherRoomsCharactersThenClosesIt() {
        // Only the kitchen resident should get a visible slot: one resident lives in the lobby,
        // the room the game opens in, and one is not included in the free version.
        var kid = Resident("Kid");
        var here = Resident("Nurse", scene.lobby);
        var locked = Resident("Locked", free: false);
        // The lobby gets a back navigation button so the test can see the UI back button and its
        // detector hidden while the dock is open and shown again after it closes.
        scene.lobby.backLocationNavigationButton = MainScene.Add<NavigationButton>(scene.lobby.transform, "Back");
        Open();

        // When open, the dock rests at local y .83, compared to three decimals, and when closed at
        // 0; the kid is parented to its slot view, which sits at local y 0.
        Assert.Equal(.83f, scene.dock.transform.localPosition.y, 3);
        Assert.Contains(scene.sound.OpenWindow, Engine.playedClips);
        Assert.Equal((kid.selectionButton.view, 0f), (kid.transform.parent, kid.selectionButton.view.localPosition.y));
        Assert.False(here.selectionButton.gameObject.activeSelf || locked.selectionButton.gameObject.activeSelf);
        Assert.False(scene.ui.backLocationButton.gameObject.activeSelf || scene.dock.backToLocationGlobalDetector.activeSelf);

        // A second tap on the handle closes the dock; the run lets the motion finish before
        // positions are read.
        MainScene.Tap(Handle);
        Engine.Run(1);
        Assert.Equal(0, scene.dock.transform.localPosition.y, 3);
        Assert.False(kid.selectionButton.gameObject.activeSelf);
        Assert.True(scene.ui.backLocationButton.gameObject.activeSelf && scene.dock.backToLocationGlobalDetector.activeSelf);
    }

    [Fact]
    public void DraggingTheHandleUpOpensTheDockAndLeavingTheRoomClosesItSilently() {
        Resident("Kid");
        Play();

        // Play leaves the dock closed, so this 150-pixel upward swipe alone has to open it.
        Swipe(Handle, new Vector2(0, 150));
        Assert.Equal((true, .83f), (scene.dock.slider.dockOpened, scene.dock.transform.localPosition.y));

        scene.navigation.NavigationMovementStart(scene.lobby);
        Engine.Run(1);
        Assert.Equal(0, scene.dock.transform.localPosition.y, 3);
        Assert.DoesNotContain(scene.sound.ParentalGateWrongButton, Engine.playedClips);
    }

    [Fact]
    public void SwipingTheSlotsScrollsToTheLastSlotAndAnArrowScrollsBack() {
        // Seven is above the five slots that stay centred, so the row can scroll: both arrows show
        // and the leftmost slot's touch detector starts disabled.
        var slots = OpenDockOf(7);
        Assert.Equal((false, true, true), (slots[0].touchDetector.enabled, scene.dock.leftCharacterArrow.activeSelf, scene.dock.rightCharacterArrow.activeSelf));

        // A 900-pixel leftward swipe takes the row to its end: the group at -.7, the last slot's
        // view at x 0 with its detector on, and the right arrow hidden.
        Swipe(slots[3].touchDetector.gameObject, new Vector2(-900, 0));
        Assert.Equal(-.7f, scene.dock.charactersGroup.localPosition.x, 3);
        Assert.Equal((-3f, 0f), (slots[1].view.localPosition.x, slots[6].view.localPosition.x));
        Assert.Equal((true, false), (slots[6].touchDetector.enabled, scene.dock.rightCharacterArrow.activeSelf));

        MainScene.Tap(scene.dock.leftCharacterArrow);
        Engine.Run(1);
        Assert.Equal(0, scene.dock.charactersGroup.localPosition.x, 3);
        Assert.True(scene.dock.rightCharacterArrow.activeSelf);
    }

    [Theory]
    [InlineData(4, .35f)]
    [InlineData(5, 0f)]
    public void FiveSlotsOrFewerStayCentredWhenSwiped(int count, float centre) {
        // After a 600-pixel swipe, four slots rest at .35 and five at 0; the two differ by .35,
        // half the .7 slot spacing that the side-parking test asserts.
        Swipe(OpenDockOf(count)[0].touchDetector.gameObject, new Vector2(-600, 0));
        Assert.Equal(centre, scene.dock.charactersGroup.localPosition.x, 3);
    }

    [Fact]
    public void DraggingASlotUpPullsItsCharacterIntoTheRoom() {
        var slots = OpenDockOf(2);
        var kid = slots[0].originalCharacter;

        var touched = slots[0].touchDetector.gameObject;
        // Grab holds a 30-frame drag aimed 300 pixels above the slot; pointerDrag shows the drag
        // handed to the character itself, which is already in the lobby while its slot is hidden.
        var drag = MainScene.Grab(touched, MainScene.ScreenPoint(touched.transform.position) + new Vector2(0, 300), 30, true);
        Assert.Equal(kid.gameObject, drag.pointerDrag);
        Assert.True(scene.effects.smokeParticles.isPlaying);
        Assert.Equal((scene.lobby, scene.lobby.transform), (kid.characterLocation, kid.transform.parent));
        Assert.False(kid.isCharacterInDock || slots[0].gameObject.activeSelf);
        Assert.Equal(0, slots[1].transform.localPosition.x, 3);

        MainScene.Hold(drag, MainScene.Over(new Vector3(-1, .6f, .8f)), 30, true); // the dock is still open
        MainScene.Lift(drag);
        // After the lift and a run of 2, the kid rests at y 0 with zero velocity, listed in the
        // lobby and not docked.
        Engine.Run(2);
        Assert.True(kid.transform.position.y == 0 && kid.interactable.interactableRigidbody.velocity == Vector3.zero);
        Assert.Contains(kid, scene.lobby.locationCharacters);
        Assert.False(kid.isCharacterInDock);
    }

    [Fact]
    public void ScrollingSidewaysFirstCancelsThePull() {
        var slot = OpenDockOf(6)[3];

        // A swipe of 600 across and 150 up counts as scrolling, so the character stays docked and
        // its slot view stays at its posY.
        Swipe(slot.touchDetector.gameObject, new Vector2(600, 150));
        Assert.True(slot.originalCharacter.isCharacterInDock);
        Assert.Equal(slot.posY, slot.view.localPosition.y, 3);
    }

    [Fact]
    public void DroppingACharacterOnTheOpenDockParksItInItsSlot() {
        var kid = Resident("Kid", scene.lobby);
        var area = scene.dockAreas[1];
        Open();

        MainScene.DragOver(kid.interactable.touchDetector, area.transform.position);
        Engine.Run(1);
        Assert.Contains(scene.sound.CloseWindow, Engine.playedClips);
        Assert.Equal((kid.selectionButton.view, 0f), (kid.transform.parent, kid.selectionButton.view.localPosition.y));
        Assert.False(kid.interactable.touchDetector.activeSelf || kid.interactable.surfaceCollider.enabled);
        Assert.DoesNotContain(kid, scene.lobby.locationCharacters);
        // Three more lets the kid settle at (0, -.7, 0) inside the slot view.
        Engine.Run(3);
        Assert.Equal(new Vector3(0, -.7f, 0), kid.transform.localPosition);
    }

    [Theory]
    [InlineData(-1, 0)]
    [InlineData(1, 2)]
    public void ACharacterParkedOnASideOfTheDockGoesInAtThatEndOfTheRow(int side, int position) {
        var kid = Resident("Kid", scene.lobby);
        Resident("A"); Resident("B");
        // A side of -1 picks dockAreas[0] and a side of 1 picks dockAreas[1]; with two other
        // residents, the kid lands at position 0 (x -.7) or position 2 (x .7).
        var area = scene.dockAreas[(side + 1) / 2];
        Open();

        MainScene.DragOver(kid.interactable.touchDetector, area.transform.position);
        Engine.Run(1);
        Assert.Equal(position, kid.selectionButton.positionInDock);
        Assert.Equal(-.7f + position * .7f, kid.selectionButton.transform.localPosition.x, 3);
    }

    [Fact]
    public void BuyingThroughTheGateWithAnApprovingStoreUnlocksEveryCharacter() {
        var locked = Resident("Locked", free: false);
        locked.gameObject.AddComponent<RemoveCharacterOnFreeVersion>();
        AppStore.SetPrice("fullversion", "$2.99");
        Open();

        MainScene.Tap(scene.ui.lockFullVersion.gameObject);
        Assert.Equal((true, "$2.99"), (scene.buyScreen.gameObject.activeSelf, scene.buyScreen.buyButtonText.text));
        Assert.True(scene.buyScreen.screenshotsGroup1.anchoredPosition.x < 0);
        MainScene.Tap(scene.buyButton.gameObject);
        Assert.True(scene.parentalGate.gameObject.activeSelf);
        // Approval is set before the right gate answer, the step the test expects to send the
        // purchase request.
        AppStore.ApprovePurchases();
        MainScene.Tap(GateAnswer(true));
        Engine.Run(1);

        Assert.True(GameManager.instance.appDefinition.isFullVersion);
        Assert.False(scene.ui.lockFullVersion.gameObject.activeSelf || scene.buyScreen.fullVersionScreenGroup.gameObject.activeSelf);
        // The purchase closes the dock; reopening it and swiping the unlocked slot upward brings
        // the character into the lobby.
        Assert.False(scene.dock.slider.dockOpened);
        Assert.True(locked.selectionButton.gameObject.activeSelf);
        MainScene.Tap(Handle);
        Engine.Run(1);
        Swipe(locked.selectionButton.touchDetector.gameObject, new Vector2(0, 300));
        Assert.Equal((scene.lobby, scene.lobby.transform), (locked.characterLocation, locked.transform.parent));
    }

    [Theory]
    [InlineData(false, true, 0)]
    [InlineData(true, false, 1)]
    public void AWrongAnswerOrAnUnpaidStoreBuysNothing(bool rightAnswer, bool storeApproves, int requests) {
        var locked = Resident("Locked", free: false);
        locked.gameObject.AddComponent<RemoveCharacterOnFreeVersion>();
        scene.Load().Play();
        MainScene.Tap(scene.ui.lockFullVersion.gameObject);
        MainScene.Tap(scene.buyButton.gameObject);
        AppStore.ApprovePurchases(storeApproves);
        MainScene.Tap(GateAnswer(rightAnswer));
        Engine.Run(1);

        Assert.Equal(Enumerable.Repeat("fullversion", requests), AppStore.purchaseRequests);
        Assert.Equal(!rightAnswer, Engine.playedClips.Contains(scene.sound.ParentalGateWrongButton));
        Assert.False(GameManager.instance.appDefinition.isFullVersion || locked.selectionButton.gameObject.activeSelf || locked.gameObject.activeInHierarchy);
        Assert.Equal(AppStore.placeholderPrice, scene.buyScreen.buyButtonText.text);
        Assert.True(scene.ui.lockFullVersion.gameObject.activeSelf && scene.buyScreen.fullVersionScreenGroup.gameObject.activeSelf);
        MainScene.Tap(scene.closeButton.gameObject);
        Engine.Run(1);
        Assert.False(scene.buyScreen.fullVersionScreenGroup.gameObject.activeSelf);
    }

    [Fact]
    public void InTheFreeVersionALockedCharacterIsUnlinkedFromItsRoomAndSeat() {
        var seat = MainScene.Seat("Chair", scene.lobby.transform, new Vector3(0, .5f, 1), CharacterState.Seated, CharacterAge.Kid);
        var kid = Resident("Kid", scene.lobby, false);
        // Both links are set before load so the test can see the free-version load clear the
        // location, the captor and the seat's captured character.
        kid.characterCaptor = seat;
        kid.gameObject.AddComponent<RemoveCharacterOnFreeVersion>();
        scene.Load().Play();

        Assert.Equal((null, null), (kid.characterLocation, kid.characterCaptor));
        Assert.DoesNotContain(kid, scene.lobby.locationCharacters);
        Assert.Null(seat.characterCaptured);
        MainScene.Tap(Handle);
        Engine.Run(1);
        Assert.Same(kid.selectionButton.view, kid.transform.parent); // parked in its slot, which the free dock keeps off
        Assert.False(kid.gameObject.activeInHierarchy || MainScene.Touchable(kid.interactable.touchDetector));
    }

    // ---------- Helpers

    GameObject Handle => scene.dock.dockButton.gameObject;
    /// <summary>
    /// Made by the first Resident given no room and reused for the rest of that test; it sits at x
    /// 20.
    /// </summary>
    LocationNavigationController kitchen;

    /// <summary> A character living in a room (the kitchen unless told), with its slot in the dock. </summary>
    CharacterProperty Resident(string name, LocationNavigationController room = null, bool free = true) {
        room ??= kitchen ??= scene.Location("Kitchen", new Vector3(20, 0, 0));
        var c = MainScene.Character(name, room.transform.Find("Interactables"), new Vector3(0, 0, 1), CharacterAge.Kid);
        c.characterLocation = room;
        var slot = c.selectionButton = MainScene.Add<CharacterSelectionButton>(scene.dock.charactersGroup, name + "Slot");
        slot.originalCharacter = c;
        slot.isIncludedInFreeVersion = free;
        MainScene.Node("View", slot.transform);
        // The touch detector is the object Swipe and Grab target; its box is .6 by 1 by .2.
        MainScene.Box(MainScene.Node("TouchDetector", slot.transform), new Vector3(.6f, 1, .2f)).gameObject
            .AddComponent<CharacterSelectionButtonTouchDetector>().dock = scene.dock;
        return c;
    }

    // The dock comes up after the introduction.
    void Play() {
        scene.Load().Play();
        Engine.Run(1);
    }

    void Open() {
        Play();
        MainScene.Tap(Handle);
        Engine.Run(1);
    }

    /// <summary> Opens the dock on as many kitchen residents and returns their slots from left to right. </summary>
    CharacterSelectionButton[] OpenDockOf(int count) {
        for (int i = 0; i < count; i++) Resident("Kid" + i);
        Open();
        // Sorting by positionInDock makes index 0 the leftmost slot.
        return scene.dock.characterSelectionButtons.OrderBy(b => b.positionInDock).ToArray();
    }

    static UnityEngine.EventSystems.PointerEventData Swipe(GameObject touched, Vector2 by) {
        var drag = MainScene.DragToScreen(touched, MainScene.ScreenPoint(touched.transform.position) + by);
        Engine.Run(1);
        return drag;
    }
}
