/*
 * Checks the drag-and-drop core of the game on a scene that each test builds from scratch. Each
 * test places props, receivers or characters and sets their fields first. It then loads and plays
 * the scene, drives touches through the GameTest helpers and advances simulated time with
 * Engine.Run. Finally it checks transforms, physics flags, active states and the clips recorded in
 * Engine.playedClips. Waits after a drop let timed animations and falls finish before the exact
 * comparisons run. The helpers at the end build the shared fixtures: a bin, a lockable door, a
 * switch and a shelf.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static MainScene;

/// <summary>
/// Relies on GameTest for the scene field and for the helpers that build objects, simulate touches
/// and step time; every test sets its fields before scene.Load, so each part is configured when the
/// scene starts.
/// </summary>
public class CoreHandlingTests : GameTest {
    [Fact]
    public void DraggedPropFollowsTheFingerOnTopAndSettlesOnDrop() {
        // The ball starts half a unit above the floor, so the later check at y 0 shows that it
        // really fell after the drop.
        var ball = Prop("Ball", Props, new Vector3(-1, .5f, 0));
        // A drag scale of 1.3 makes the held size (checked at 1.3) easy to tell apart from the
        // rest size of one after the drop.
        ball.scaleOnDrag = Vector3.one * 1.3f;
        scene.Load().Play();

        var target = new Vector3(1, 1, 0);
        // The touch is left held over the target's screen point, so the checks below see the prop
        // while it is being dragged.
        var touch = Grab(ball.touchDetector, Over(target));
        // The comparison is made in screen space with a 3-pixel tolerance, because only where the
        // prop appears under the finger matters, not its depth along the camera ray.
        Assert.True((ScreenPoint(ball.transform.position) - ScreenPoint(target)).magnitude < 3);
        Assert.Equal(31, ball.view.layer);
        Assert.Equal(1.3f, ball.view.transform.localScale.x, 2);
        Assert.False(ball.interactableRigidbody.useGravity);
        Lift(touch);
        // Running 0.6 s lets the ball fall and come to rest; the exact y 0 and zero-velocity
        // checks below fail if it is still moving.
        Engine.Run(.6f);

        Assert.True(ball.transform.position.y == 0 && ball.interactableRigidbody.velocity == Vector3.zero);
        Assert.Equal(0, ball.view.layer);
        Assert.Equal(Vector3.one, ball.view.transform.localScale);
        Assert.True(ball.interactableRigidbody.useGravity);
        // The filter keeps only the drag and drop clips, so other sounds can't break the check
        // that the drag clip plays exactly once, followed by the drop clip exactly once.
        Assert.Equal(new[] { scene.sound.OnDrag, scene.sound.OnDrop }, Engine.playedClips.Where(c => c == scene.sound.OnDrag || c == scene.sound.OnDrop));
    }

    /// <summary>
    /// x and y are the grab point as fractions of the screen, and the expected values are where the
    /// prop ends up, in the same fractions; grabbing at the far left edge, for example, leaves the
    /// prop at 0.1 of the width.
    /// </summary>
    [Theory]
    [InlineData(0, .5f, .1f, .56f)]  // the left tenth of the screen is out of reach
    [InlineData(.5f, 1, .5f, .9f)]   // so is the top tenth
    public void DraggedPropStaysInsideTheScreen(float x, float y, float expectedX, float expectedY) {
        var ball = Prop("Ball", Props, new Vector3(0, .5f, 0));
        scene.Load().Play();

        Grab(ball.touchDetector, new Vector2(x * Screen.width, y * Screen.height), 15);

        var seen = ScreenPoint(ball.transform.position);
        // Both checks allow two decimal places, so a result within about 0.005 of the expected
        // fraction passes.
        Assert.Equal(expectedX, seen.x / Screen.width, 2);
        Assert.Equal(expectedY, seen.y / Screen.height, 2);
    }

    [Fact]
    public void DropGoesToTheNearestAcceptingReceiverAndTheOthersAreLeft() {
        var target = new Vector3(1, 1, 0);
        // behind lies 2 units farther from the camera on the same view ray as target, so both
        // shelves sit under the same screen point and only their distance can decide the drop.
        var behind = target + (target - scene.camera.transform.position).normalized * 2;
        var near = Shelf("Near", target);
        var far = Shelf("Far", behind);
        var book = Prop("Book", Props, new Vector3(-1, .5f, 0), typeof(StorableProperty));
        // A Small storable fits the single Small slot that Shelf gives each receiver.
        book.GetComponent<StorableProperty>().size = StorableSize.Small;
        scene.Load().Play();

        var touch = Grab(book.touchDetector, Over(target));
        // Both glows being lit during the drag shows that each shelf accepts the book, so the
        // choice at the drop is by distance alone.
        Assert.True(near.storageGlow.activeSelf && far.storageGlow.activeSelf);
        Lift(touch);

        // The book goes into the near shelf's first Small slot, and the far shelf's glow is
        // switched off again once the drop is done.
        Assert.Equal(near.destinationSmall.GetChild(0), book.transform.parent);
        Assert.False(far.storageGlow.activeSelf);
    }

    [Fact]
    public void NavigationStartingCancelsTheDragAndLeavesTheReceiversFree() {
        var bin = Bin();
        var can = Prop("Can", Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty));
        var bottle = Prop("Bottle", Props, new Vector3(-2, .5f, 0), typeof(DisposableProperty));
        scene.Load().Play();

        // The can is held over the bin when navigation starts, which is the point where a drop
        // would otherwise go to the bin.
        var touch = Grab(can.touchDetector, Over(bin.transform.position));
        scene.navigation.NavigationMovementStart(scene.lobby);
        // The finger keeps pressing on the bin for a while after navigation starts, yet the drag
        // must stay cancelled.
        Hold(touch, Over(bin.transform.position), 1);
        Assert.False(can.isDragging);
        scene.navigation.NavigationMovementEnd();
        // After navigation ends, 1.1 s passes before the second drag starts.
        Engine.Run(1.1f);
        // The bottle can only be thrown away if the cancelled can left the bin free; the bottle
        // ending up inactive proves that it did.
        DragOver(bottle.touchDetector, bin.transform.position);

        Assert.False(bottle.gameObject.activeSelf);
    }

    /// <summary>
    /// otherPriority is given to TakesTap. With 1 the gift's own handler runs first and opens the
    /// gift; with -1 TakesTap runs first, keeps the tap and the gift stays shut, so lower values
    /// are offered the tap earlier.
    /// </summary>
    [Theory]
    [InlineData(1, true)]    // the gift's own tap comes first and doesn't keep it
    [InlineData(-1, false)]  // a TouchEvent of higher priority takes the tap
    public void TapGoesToTheTouchEventsByPriority(int otherPriority, bool giftOpens) {
        var gift = Prop("Gift", Props, new Vector3(0, .5f, 0), typeof(ToyStoreGift), typeof(TakesTap));
        var giftReaction = gift.GetComponent<ToyStoreGift>();
        // The gift needs a content node, a pool and a gifts parent before it can open; the toy
        // placed under giftContent is what opening should release.
        giftReaction.giftContent = Node("Content", gift.transform).transform;
        giftReaction.giftsPool = Add<InteractablesPool>(scene.lobby.transform, "GiftsPool");
        giftReaction.gifts = Node("Gifts", scene.lobby.transform);
        gift.GetComponent<TakesTap>().reactionPriority = otherPriority;
        var toy = Prop("Toy", giftReaction.giftContent, Vector3.zero);
        scene.Load().Play();

        Tap(gift.touchDetector);

        // Opening takes the toy out of the gift and puts it under Props; the confetti and the
        // smoke clip appear only when the gift opens.
        Assert.Equal(giftOpens, toy.transform.parent == Props);
        Assert.Equal(giftOpens, scene.effects.confettiParticles.isPlaying);
        Assert.Equal(giftOpens, Engine.playedClips.Contains(scene.sound.smokeBurst));
    }

    [Fact]
    public void LaptopLidOpensWhileCarried() {
        var laptop = Prop("Laptop", Props, new Vector3(0, .5f, 0), typeof(Laptop));
        var lid = Node("Lid", laptop.transform.Find("View")).transform;
        laptop.GetComponent<Laptop>().laptopLid = lid;
        scene.Load().Play();

        var touch = Grab(laptop.touchDetector, Over(new Vector3(1, 1, 0)));
        // While the laptop is carried, its lid is turned to -90 degrees about x, within 1 degree;
        // 0.3 s after the drop it is back at rest.
        Assert.True(Quaternion.Angle(Quaternion.Euler(-90, 0, 0), lid.localRotation) < 1);
        Lift(touch);
        Engine.Run(.3f);

        Assert.True(Quaternion.Angle(Quaternion.identity, lid.localRotation) < 1);
    }

    [Fact]
    public void HeldPropSwitchesKinematicColliderAndParticlesUntilDropped() {
        var tool = Prop("Tool", Props, new Vector3(0, .5f, 0),
            typeof(ToggleKinematicOnTouchEvent), typeof(ToggleColliderOnTouchEvent), typeof(ShowParticlesOnTouchEvent));
        tool.GetComponent<ToggleKinematicOnTouchEvent>().kinematicOnTouchStart = true;
        var blade = tool.GetComponent<ToggleColliderOnTouchEvent>().target = Box(Node("Blade", tool.transform), Vector3.one * .1f);
        var sparks = tool.GetComponent<ShowParticlesOnTouchEvent>().particles = Add<ParticleSystem>(tool.transform, "Sparks");
        // The sparks are started before Load, so the false check right after Play shows that the
        // component stops them when the scene starts.
        sparks.Play();
        scene.Load().Play();
        Assert.False(sparks.isPlaying);

        var touch = Grab(tool.touchDetector, Over(new Vector3(1, 1, 0)));
        // While the tool is held, it is kinematic because kinematicOnTouchStart is set, its blade
        // collider is off and its sparks play; the lift alone, with no time run, must undo all
        // three.
        Assert.True(tool.interactableRigidbody.isKinematic);
        Assert.False(blade.enabled);
        Assert.True(sparks.isPlaying);
        Lift(touch);

        Assert.False(tool.interactableRigidbody.isKinematic);
        Assert.True(blade.enabled);
        Assert.False(sparks.isPlaying);
    }

    [Fact]
    public void CharacterShadowHidesWhenPickedUpAndComesBackOnLanding() {
        var kid = Character("Kid", Props, Vector3.zero, CharacterAge.Kid);
        kid.characterLocation = scene.lobby;
        var shadow = kid.gameObject.AddComponent<CharacterShadowController>();
        shadow.shadowTransform = Node("Shadow", kid.transform);
        scene.Load().Play();
        // The shadow is visible at the start, hidden as soon as the kid is picked up, and shown
        // again after 0.8 s once the kid has landed, back at full scale.
        Assert.True(shadow.shadowTransform.activeSelf);

        var touch = Grab(kid.interactable.touchDetector, Over(new Vector3(1, 1, 0)));
        Assert.False(shadow.shadowTransform.activeSelf);
        Lift(touch);
        Engine.Run(.8f);

        Assert.True(shadow.shadowTransform.activeSelf);
        Assert.Equal(Vector3.one, shadow.shadowTransform.transform.localScale);
    }

    /// <summary>
    /// In both cases the kid lands off the ground its shadow is tied to, so the shadow stays
    /// hidden.
    /// </summary>
    [Theory]
    [InlineData(true, true)]    // a surface whose top is not at its height: a table
    [InlineData(false, false)]  // a character that belongs to no room
    public void CharacterShadowStaysHiddenOffItsGround(bool onTable, bool inRoom) {
        var kid = Character("Kid", Props, new Vector3(0, .5f, 0), CharacterAge.Kid);
        if (inRoom) kid.characterLocation = scene.lobby;
        var shadow = kid.gameObject.AddComponent<CharacterShadowController>();
        shadow.shadowTransform = Node("Shadow", kid.transform);
        // The table box is centred at y 0.3 and is 0.6 high, so its top is at 0.3 + 0.3 = 0.6, the
        // landing height the check expects.
        if (onTable) Box(Node("Table", scene.lobby.transform, new Vector3(1, .3f, 0), 14), new Vector3(1, .6f, 4));
        scene.Load().Play();

        // The kid is picked up and let go at once, then given 0.6 s to fall onto the table or onto
        // the floor at y 0.
        Lift(Grab(kid.interactable.touchDetector, Over(new Vector3(1, 1, 0))));
        Engine.Run(.6f);

        // With a table the kid lands at 0.6; without one, and with no characterLocation, it lands
        // at 0, and in both cases the shadow stays off.
        Assert.Equal(onTable ? .6f : 0, kid.transform.position.y, 3);
        Assert.False(shadow.shadowTransform.activeSelf);
    }

    [Fact]
    public void ObjectShadowHidesWhenPickedUpAndComesBackOnASurface() {
        var ball = Prop("Ball", Props, new Vector3(0, .5f, 0), typeof(ObjectShadowController));
        var shadow = ball.GetComponent<ObjectShadowController>();
        shadow.shadowTransform = Node("Shadow", ball.transform);
        scene.Load().Play();
        Assert.True(shadow.shadowTransform.activeSelf);

        var touch = Grab(ball.touchDetector, Over(new Vector3(1, 1, 0)));
        Assert.False(shadow.shadowTransform.activeSelf);
        Lift(touch);
        // Right after the lift the ball is still in the air, so the shadow must stay hidden until
        // the 0.6 s fall ends on a surface.
        Assert.False(shadow.shadowTransform.activeSelf);
        Engine.Run(.6f);

        Assert.True(shadow.shadowTransform.activeSelf);
    }

    [Fact]
    public void TappingASwitchTogglesTheLockedCollider() {
        var (door, locker) = Door();
        var lever = Switch(locker);
        scene.Load().Play();

        // The first tap turns the door collider off, and a second tap 1.1 s later turns it back
        // on.
        Tap(lever);
        Assert.False(door.enabled);
        Engine.Run(1.1f);
        Tap(lever);

        Assert.True(door.enabled);
    }

    [Fact]
    public void LockedColliderWaitsForItsLastLock() {
        var (door, locker) = Door();
        var lever = Switch(locker);
        var shelf = Shelf("Shelf", new Vector3(1, 1, 0));
        // The shelf's locker component adds a lock when the scene starts, so the door is already
        // off before any tap.
        shelf.gameObject.AddComponent<AddLogicLockerOnStorageEvent>().logicLockerCollider = locker;  // locked from its Awake, unlocked by storing
        var book = Prop("Book", Props, new Vector3(-1, .5f, 0), typeof(StorableProperty));
        book.GetComponent<StorableProperty>().size = StorableSize.Small;
        scene.Load().Play();
        Assert.False(door.enabled);

        // Lock count trace: 1 from the shelf, 2 after this tap, 1 after the book is stored, and 0
        // after the second tap. The collider comes back only when the count reaches 0.
        Tap(lever);
        DragOver(book.touchDetector, shelf.transform.position);
        Assert.True(book.storable.isStored);
        Assert.Equal((1, false), (locker.numLocks, door.enabled));
        Engine.Run(1.1f);
        Tap(lever);

        Assert.Equal((0, true), (locker.numLocks, door.enabled));
    }

    [Fact]
    public void ItemThrownInTheBinDisappearsWithSmokeAndASquash() {
        var bin = Bin();
        var can = Prop("Can", Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty));
        scene.Load().Play();

        var touch = Grab(can.touchDetector, Over(bin.transform.position));
        // While the can hovers over the bin, the cover turns to binCoverRotationOpened, within 1
        // degree.
        Assert.True(Quaternion.Angle(Quaternion.Euler(bin.binCoverRotationOpened), bin.binCover.localRotation) < 1);
        // The drop is sent straight to the dragged object as an end-drag event, so the checks
        // below run before any time passes.
        ExecuteEvents.Execute(touch.pointerDrag, touch, ExecuteEvents.endDragHandler);

        Assert.False(can.gameObject.activeSelf);
        Assert.True(scene.effects.smokeParticles.isPlaying);
        Assert.Contains(bin.onDisposeClip, Engine.playedClips);
        // The bin view is squashed to (0.8, 1.3, 0.8) at once; after 1.1 s both the scale and the
        // cover are back at rest.
        Assert.Equal(new Vector3(.8f, 1.3f, .8f), bin.binView.localScale);
        Engine.Run(1.1f);
        Assert.Equal(Vector3.one, bin.binView.localScale);
        Assert.True(Quaternion.Angle(Quaternion.identity, bin.binCover.localRotation) < 1);
    }

    [Fact]
    public void BinRefusesAnItemNotAllowedToBeThrownAway() {
        var bin = Bin();
        var can = Prop("Can", Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty));
        scene.Load().Play();
        // ForbidDispose is called after Play, so the ban applies to a can that is already live in
        // the scene.
        can.disposable.ForbidDispose();

        DragOver(can.touchDetector, bin.transform.position);

        Assert.True(can.gameObject.activeSelf);
        // A refused item never opens the cover, plays no dispose clip and stays active.
        Assert.Equal(Quaternion.identity, bin.binCover.localRotation);
        Assert.DoesNotContain(bin.onDisposeClip, Engine.playedClips);
    }

    [Fact]
    public void ToiletPaperFlushedGoesBackToItsDispenser() {
        var toilet = Receiver<ToiletDisposableReceiver>("Toilet", scene.lobby.transform, new Vector3(1.5f, .5f, 0), Vector3.one);
        // The RoomToilet goes on the toilet's parent, the lobby, and holds the lid that turns
        // while paper hovers.
        var room = toilet.roomToilet = toilet.transform.parent.gameObject.AddComponent<RoomToilet>();
        room.toiletTopView = Node("Lid", room.transform).transform;
        var dispenser = toilet.paperDispenser = Add<ToiletPaperDispenser>(scene.lobby.transform, "PaperDispenser");
        dispenser.paperRollView = Node("Roll", dispenser.transform);
        // The roll view starts hidden; it is shown again when flushed paper returns to the
        // dispenser.
        dispenser.paperRollView.SetActive(false);
        dispenser.paperGroup = Node("Papers", dispenser.transform).transform;
        var paper = Prop("Paper", Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty));
        // Only toilet paper is sent back to the dispenser, so the type is set before Load.
        paper.interactableType = InteractableType.ToiletPaper;
        scene.Load().Play();

        var touch = Grab(paper.touchDetector, Over(toilet.transform.position), 30);
        // While the paper is held over the toilet, the lid is turned 90 degrees about x; after the
        // flush and 0.6 s it is closed again.
        Assert.True(Quaternion.Angle(Quaternion.Euler(90, 0, 0), room.toiletTopView.localRotation) < 1);
        Lift(touch);
        Engine.Run(.6f);

        Assert.Contains(scene.sound.smokeBurst, Engine.playedClips);
        Assert.False(paper.gameObject.activeSelf);
        // The flushed paper is not destroyed: it ends up inactive under paperGroup, ready to be
        // used again.
        Assert.Equal(dispenser.paperGroup, paper.transform.parent);
        Assert.True(dispenser.paperRollView.activeSelf);
        Assert.True(Quaternion.Angle(Quaternion.identity, room.toiletTopView.localRotation) < 1);
    }

    [Fact]
    public void DisposedCupRespawnsFullAtItsStartWithSmoke() {
        var start = new Vector3(-1, 0, 0);
        var cup = Prop("Cup", Props, start, typeof(DisposableProperty), typeof(RespawnAfterDisposed),
            typeof(SmokeParticlesAfterDisposeEvent), typeof(DrinkableProperty), typeof(SwitchViewOnDrinkDepleted));
        var drink = cup.GetComponent<DrinkableProperty>();
        // The cup starts with 80 and serves adults only, which is why the drinker is an Adult.
        drink.drinkAmountOnStart = 80;
        drink.supportedAges = new[] { CharacterAge.Adult };
        drink.contentGroup = Node("Liquid", cup.transform.Find("View")).transform;
        var man = Character("Man", Props, new Vector3(1, 0, 0), CharacterAge.Adult);
        var views = cup.GetComponent<SwitchViewOnDrinkDepleted>();
        views.viewOnDrinkFull = Node("Full", cup.transform.Find("View"));
        views.viewOnDrinkDepleted = Node("Empty", cup.transform.Find("View"));
        scene.Load().Play();
        // The cup is held at the man's mouth long enough to be drunk empty, so the full view and
        // the liquid are hidden before disposal.
        DragToScreen(cup.touchDetector, Over(man.containerMouth.position), 200); // drunk empty
        Assert.False(views.viewOnDrinkFull.activeSelf || drink.contentGroup.gameObject.activeSelf);

        // Dispose is called directly; 0.6 s later the cup must be back at its start, full again at
        // 80, at full scale, and neither busy nor kinematic.
        cup.disposable.Dispose();
        Engine.Run(.6f);

        Assert.True(cup.gameObject.activeSelf);
        Assert.Equal(start, cup.transform.position);
        Assert.True(scene.effects.smokeParticles.isPlaying);
        Assert.Equal(80, drink.drinkAmount);
        Assert.True(views.viewOnDrinkFull.activeSelf && drink.contentGroup.gameObject.activeSelf);
        Assert.Equal(Vector3.one, cup.view.transform.localScale);
        Assert.False(cup.isBusy || cup.interactableRigidbody.isKinematic);
    }

    [Fact]
    public void ItemsListedToDisposeOnStartGoToTheirPool() {
        var pool = Add<InteractablesPool>(scene.lobby.transform, "Pool");
        var stack = pool.gameObject.AddComponent<PaperPoolView>().paperView = Node("Stack", scene.lobby.transform);
        stack.SetActive(false);
        var disposer = Add<DisposeInteractablesOnStart>(scene.lobby.transform, "Disposer");
        var paper = Prop("Paper", Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty), typeof(AddToPoolOnDisposeEvent));
        paper.GetComponent<AddToPoolOnDisposeEvent>().pool = pool;
        disposer.disposables = new[] { paper.GetComponent<DisposableProperty>() };
        // Only Load is called: the listed items are already disposed and pooled before Play.
        scene.Load();

        Assert.False(paper.gameObject.activeSelf);
        Assert.Equal(pool.transform, paper.transform.parent);
        // The stack view is hidden at first and is shown once the pool holds an item.
        Assert.True(stack.activeSelf);
    }

    [Fact]
    public void DraggingAStackPullsItsPooledItemsLastFirstUntilEmpty() {
        var pool = Add<InteractablesPool>(scene.lobby.transform, "Pool", new Vector3(-1, .5f, 0));
        var stack = pool.gameObject.AddComponent<PaperPoolView>().paperView = Node("Stack", scene.lobby.transform);
        var papers = new[] { Prop("Paper0", Props, Vector3.zero), Prop("Paper1", Props, Vector3.zero) };
        pool.interactablesInPoolOnStart = papers;
        var touchArea = Box(Node("StackTouch", pool.transform.parent, new Vector3(-1, .5f, 0), 8), Vector3.one * .5f);
        var taker = touchArea.gameObject.AddComponent<GetInteractableFromPoolOnTouch>();
        taker.pool = pool;
        // With shouldGetLastChild set, Paper1 comes out first and then Paper0; a third grab finds
        // the pool empty.
        taker.shouldGetLastChild = true;
        scene.Load().Play();

        var target = new Vector3(1, 1, 0);
        var touch = Grab(taker.gameObject, Over(target));
        // One paper is still pooled after the first take, so the stack stays visible; it is hidden
        // after the second take.
        Assert.True(papers[1].isDragging && stack.activeSelf);
        Assert.True((ScreenPoint(papers[1].transform.position) - ScreenPoint(target)).magnitude < 3);
        Lift(touch);
        touch = Grab(taker.gameObject, Over(target));
        Assert.True(papers[0].isDragging);
        Assert.False(stack.activeSelf);
        Lift(touch);
        // The pool is empty by now, so this grab starts no drag.
        Grab(taker.gameObject, Over(target));

        Assert.False(papers[0].isDragging || papers[1].isDragging);
    }

    [Fact]
    public void HeldRattleLoopsOneClipAndRepeatsAnotherUntilDropped() {
        var rattle = Prop("Rattle", Props, new Vector3(0, .5f, 0), typeof(PlaySoundOnTouchEvent), typeof(PlaySoundWhileTouchEvent));
        var hum = rattle.GetComponent<PlaySoundOnTouchEvent>();
        hum.clip = Clip("Hum");
        hum.playInLoop = true;
        var shake = rattle.GetComponent<PlaySoundWhileTouchEvent>();
        shake.clip = Clip("Shake");
        // Shake repeats with 0.15 s between plays for as long as the rattle is held.
        shake.delayBetweenReps = .15f;
        scene.Load().Play();

        var touch = Grab(rattle.touchDetector, Over(new Vector3(1, 1, 0)));
        // The looping clip plays on an AudioSource on the game manager; exactly one source there
        // has the hum clip.
        var source = scene.gameManager.GetComponents<AudioSource>().Single(s => s.clip == hum.clip);
        Assert.True(source.isPlaying && source.loop);
        Assert.Equal(3, Engine.playedClips.Count(c => c == shake.clip));
        Lift(touch);
        Engine.Run(2);

        Assert.False(source.isPlaying);
        // The shake count stays at its held value through 2 s after the drop, so the repeats stop
        // with the lift.
        Assert.Equal(3, Engine.playedClips.Count(c => c == shake.clip));
    }

    [Fact]
    public void HeldToothbrushScrubsAndWobblesUntilDropped() {
        var brush = Prop("Toothbrush", Props, new Vector3(0, .5f, 0), typeof(MoveOnTouchEvents), typeof(RotateOnTouchEvents));
        var head = Node("Head", brush.transform.Find("View")).transform;
        var scrub = brush.GetComponent<MoveOnTouchEvents>();
        scrub.target = head;
        scrub.endPosition = new Vector3(.2f, 0, 0);
        // The head moves towards x 0.2 over 0.1 s and plays the step clip on each step.
        scrub.duration = .1f;
        scrub.stepAudioClip = Clip("Scrub");
        var wobble = brush.GetComponent<RotateOnTouchEvents>();
        wobble.target = head;
        wobble.endRotation = new Vector3(0, 0, 30);
        scene.Load().Play();

        var touch = Grab(brush.touchDetector, Over(new Vector3(1, 1, 0)), 15);
        // Midway through the grab the head is somewhere between 0.001 and 0.2 on x, with some
        // rotation, and two steps have played.
        Assert.InRange(head.localPosition.x, .001f, .2f);
        Assert.True(head.localRotation != Quaternion.identity);
        Assert.Equal(2, Engine.playedClips.Count(c => c == scrub.stepAudioClip));
        Lift(touch);
        Engine.Run(.5f);

        // After the drop and 0.5 s, the head is back at zero with no rotation, and no further
        // steps play.
        Assert.Equal(Vector3.zero, head.localPosition);
        Assert.Equal(Quaternion.identity, head.localRotation);
        Assert.Equal(2, Engine.playedClips.Count(c => c == scrub.stepAudioClip));
    }

    [Fact]
    public void DroppedToolJumpsBackHome() {
        var start = new Vector3(0, .5f, 0);
        var tool = Prop("Drill", Props, start, typeof(BackToPositionAndRotationOnDropTouchEvent));
        // A 45-degree drag rotation makes the return to identity rotation after the drop visible.
        tool.rotationOnDrag = new Vector3(0, 45, 0);
        scene.Load().Play();

        DragToScreen(tool.touchDetector, Over(new Vector3(1.5f, 1, 0)));
        // The drill is busy while it returns; after 0.6 s it is within 0.01 of its start and no
        // longer busy.
        Assert.True(tool.isBusy);
        Engine.Run(.6f);

        Assert.True(Vector3.Distance(start, tool.transform.position) < .01f);
        Assert.Equal(Quaternion.identity, tool.view.transform.rotation);
        // After the jump back, the drill is left with gravity off.
        Assert.False(tool.isBusy || tool.interactableRigidbody.useGravity);
    }

    // ---------- Helpers

    // A TouchEvent that keeps every tap it is offered.
    class TakesTap : TouchEvent {
        public override bool OnTap(PointerEventData eventData = null) => true;
    }

    TrashBin Bin() {
        // The bin stands 1.5 units right of centre in the lobby, on the opposite side from the
        // props the tests place at x -1.
        var bin = Receiver<TrashBin>("Bin", scene.lobby.transform, new Vector3(1.5f, .5f, 0), Vector3.one);
        bin.binCover = Node("Cover", bin.transform).transform;
        // The cover opens to -80 degrees about x while an item hovers; binView is the part that
        // gets squashed on a disposal.
        bin.binCoverRotationOpened = new Vector3(-80, 0, 0);
        bin.binView = Node("BinView", bin.transform).transform;
        // A clip of its own lets the tests find the dispose sound in Engine.playedClips.
        bin.onDisposeClip = Clip("Trash");
        return bin;
    }

    (Collider, LogicLockerCollider) Door() {
        var door = Box(Node("Door", scene.lobby.transform, new Vector3(-2, 1, 0), 8), Vector3.one);
        // The locker sits on the door and switches that same collider.
        var locker = door.gameObject.AddComponent<LogicLockerCollider>();
        locker.targetCollider = door;
        return (door, locker);
    }

    GameObject Switch(LogicLockerCollider locker) {
        // The lever stands just above the door; tests tap this object directly.
        var lever = Box(Node("Switch", scene.lobby.transform, new Vector3(-2, 2, 0), 8), Vector3.one * .3f).gameObject;
        lever.AddComponent<FeedbackActionToggleLogicLocker>().logicLockerCollider = locker;
        lever.AddComponent<TapReaction>();
        return lever;
    }

    ReceiverStorage Shelf(string name, Vector3 position) {
        var shelf = Receiver<ReceiverStorage>(name, scene.lobby.transform, position, Vector3.one);
        // One Small slot per shelf, so a Small storable goes into child 0 of destinationSmall.
        shelf.destinationSmall = Slots(shelf.transform, name + "Small", 1);
        shelf.storageGlow = Node("Glow", shelf.transform);
        // The glow starts off, so a lit glow during a drag shows that the shelf accepts the item.
        shelf.storageGlow.SetActive(false);
        return shelf;
    }
}
