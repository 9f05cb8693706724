/*
 * Checks the family room's props by building each one in the lobby, loading and playing the scene,
 * then moving characters and props with Put, TakeOut and the MainScene drag and tap helpers. The
 * assertions read active flags, transforms and Engine.playedClips. Covered are the birth machine
 * in both directions and its refusal icons, a stroller carrying a newborn, an incubator, an
 * ambulance with stretcher and wheelchair bays, a shower, a sponge, a toilet and a paper
 * dispenser. Midway samples a value .45 into a drag, for states that only last while the finger is
 * down, so it has to be called before the drag begins.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;
using static MainScene;

public class FamilyRoomTests : GameTest {
    [Fact]
    public void PregnantMotherOnBirthBedGivesBirthWhenButtonIsPressed() {
        // Skin colour 2 is expected to pick the newborn's third view, Skin2 (newbornView3), which
        // is checked after the birth.
        var mom = Woman();
        mom.GetComponent<CharacterAppearance>().startingSkinColor = 2;
        var (e, bed, baby, gown) = BirthEngine();
        // Listing the mother in pregnantWomenOnStart before load is what makes this a birth; the
        // reverse test instead starts with a baby in the cradle.
        e.pregnantWomenOnStart = new[] { mom };
        scene.Load().Play();

        Put(mom, bed);
        // Tap reports whether the tap reached the button; here it must, while the refusal test
        // expects the covered button to refuse it.
        Assert.True(Tap(e.buttonTapCollider));
        Engine.Run(3.5f);

        Assert.True(baby.storable.receiverStorage == e.cradleStorage && baby.transform.localScale == Vector3.one && baby.GetComponent<Newborn>().newbornView3.activeSelf);
        // The gown goes back to its pool hidden and the mother's top slot is cleared, while she
        // may change outfit again.
        Assert.True(gown.transform.parent == e.gownPool && !gown.gameObject.activeSelf && mom.outfit.characterOutfitTop == null);
        Assert.True(mom.outfit.isAllowedToChangeOutfit && mom.containerBody.GetChild(0).gameObject.activeSelf && mom.view.GetComponent<Animator>().GetBool("Clap"));
        Assert.Contains(scene.sound.birthSequence, Engine.playedClips);
    }

    [Fact]
    public void ReverseBirthTakesBabyBackDropsClothesAndPutsMotherInGown() {
        var mom = Woman();
        var dress = Outfit("Dress", Props);
        mom.GetComponent<CharacterOutfit>().startingOutfit = new[] { dress };
        var (e, bed, baby, gown) = BirthEngine();
        baby.transform.SetParent(Props);
        // The baby leaves the newborn pool and starts in the cradle, and no mother is pregnant, so
        // the bed runs the birth backwards.
        e.cradleStorage.interactablesStoredOnStart = new[] { baby.GetComponent<StorableProperty>() };
        scene.Load().Play();

        Put(mom, bed);
        Tap(e.buttonTapCollider);
        Engine.Run(3.5f);

        Assert.True(baby.transform.parent == e.newbornPool && !baby.gameObject.activeSelf);
        // The dress is dropped one unit forward of outfitReleasePosition, and the mother is locked
        // into the gown from the pool.
        Assert.True(dress.gameObject.activeSelf && dress.transform.position == e.outfitReleasePosition.position + Vector3.forward);
        Assert.True(mom.outfit.characterOutfitTop == gown && !mom.outfit.isAllowedToChangeOutfit && e.icon4.activeSelf);
        Assert.Contains(scene.sound.reverseBirthSequence, Engine.playedClips);
    }

    [Theory]
    [InlineData(CharacterAge.Adult, CharacterGender.Male, "icon1")]
    [InlineData(CharacterAge.Adult, CharacterGender.Female, "icon2")]
    public void BirthBedShowsWhyItCannotStartAndKeepsButtonCovered(CharacterAge age, CharacterGender gender, string icon) {
        var who = Character("Who", Props, Aside, age, gender);
        var (e, bed, _, _) = BirthEngine();
        scene.Load().Play();

        Put(who, bed);

        // Joining the names of the active icons requires exactly one icon to show: icon1 for an
        // adult man, icon2 for an adult woman not listed as pregnant.
        Assert.Equal(icon, string.Join(" ", new[] { e.icon1, e.icon2, e.icon3, e.icon4 }.Where(i => i.activeSelf).Select(i => i.name)));
        Assert.False(Tap(e.buttonTapCollider));
    }

    [Fact]
    public void BabyRidesInMovingStrollerOnTopAndOutOfReach() {
        var stroller = Prop("Stroller", Props, new Vector3(1, .5f, 0), typeof(MaternityStroller));
        var basket = Bay("Basket", stroller.transform, Vector3.up * .5f).gameObject.AddComponent<MaternityStrollerStorage>();
        basket.storageCollider = basket.GetComponent<BoxCollider>();
        stroller.GetComponent<MaternityStroller>().newbornStorage = basket;
        var baby = Newborn(Props);
        scene.Load().Play();
        Put(baby, basket);

        // Sampled mid-drag: layer 31, touch detector off and basket collider off while the
        // stroller moves; all are back after the drop.
        var moving = Midway(() => (baby.view.layer, baby.touchDetector.activeSelf, basket.storageCollider.enabled));
        DragOver(stroller.touchDetector, new Vector3(-1.5f, .5f, 0));

        Assert.Equal((31, false, false), moving());
        // The baby stays within .01 of the basket while the stroller is dragged past x -1.
        Assert.True(stroller.transform.position.x < -1 && Vector3.Distance(baby.transform.position, basket.transform.position) < .01f);
        Assert.True(baby.view.layer == 0 && baby.touchDetector.activeSelf && basket.storageCollider.enabled);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void IncubatorLiftsLidForNewbornOrPatientAndMonitorsWhileInside(bool newborn) {
        // The newborn case uses a cot storage that also gets a NewbornIncubatorStorage; the
        // patient case uses a seat made by Spot.
        Component bed = newborn ? Bay("Cot", Room, new Vector3(1, .5f, 1)) : Spot("Bed");
        var inc = bed.gameObject.AddComponent<Incubator>();
        inc.vetIncubatorTop = Node("Lid", bed.transform).transform;
        // The tuple assignment wires both fields and keeps local handles to the screen and the
        // light.
        var (screen, light) = (inc.vetIncubatorScreen, inc.vetIncubatorLight) = (Node("Screen", bed.transform), Node("Light", bed.transform));
        if (newborn) bed.gameObject.AddComponent<NewbornIncubatorStorage>().incubator = inc;
        var who = newborn ? Newborn(Props) : Woman().GetComponent<Interactable>();
        scene.Load().Play();

        var lid = Midway(() => inc.vetIncubatorTop.localPosition.y);
        Put(who, bed);
        Engine.Run(1);
        // The lid is above .5 mid-drag and back near 0 a second later, with the screen, light and
        // heart monitor on while the incubator is occupied.
        Assert.True(lid() > .5f && inc.vetIncubatorTop.localPosition.y < .01f && screen.activeSelf && light.activeSelf);
        Assert.Contains(scene.sound.heartMonitor, Engine.playedClips);

        // The newborn is dragged out directly; the woman is pulled off through the bed's captor
        // touch detector.
        TakeOut(newborn ? who : bed);
        Assert.False(screen.activeSelf || light.activeSelf);
    }

    [Fact]
    public void TappedAmbulanceDrivesOffAndComesBackWithPatientAndStretcherAboard() {
        var amb = Add<AmbulanceController>(Room, "Ambulance", new Vector3(0, 0, 1));
        Box(amb.gameObject, Vector3.one * 2);
        // A fresh material lets the test read the _ScrollXSpeed that the ambulance sets on its
        // lights.
        amb.lightsMaterial = new Material();
        (amb.ambulanceDoorL, amb.ambulanceDoorR) = (Node("DoorL", amb.transform).transform, Node("DoorR", amb.transform).transform);
        var cot = Seat("Cot", amb.transform, new Vector3(0, .5f, 0), CharacterState.LyingDown, CharacterAge.Adult);
        amb.characterReceiver = cot.gameObject;
        var bay = Bay("StretcherBay", amb.transform, new Vector3(2, .5f, 0));
        var chairBay = Bay("WheelchairBay", amb.transform, new Vector3(-2, .5f, 0));
        bay.gameObject.AddComponent<AmbulanceStretcherStorage>();
        // The stretcher bay toggles the wheelchair bay: storing the stretcher hides it, and taking
        // the stretcher out shows it again.
        bay.gameObject.AddComponent<AmbulanceToggleStorages>().otherStorage = chairBay;
        (amb.stretcherStorage, amb.wheelchairStorage) = (bay.gameObject, chairBay.gameObject);
        var stretcher = Prop("Stretcher", Props, new Vector3(1, .5f, -1), typeof(StorableProperty), typeof(StretcherWheels));
        var wheels = stretcher.GetComponent<StretcherWheels>();
        (wheels.leftWheels, wheels.rightWheels) = (Node("WheelsL", stretcher.transform).transform, Node("WheelsR", stretcher.transform).transform);
        var pat = Woman();
        scene.Load().Play();
        Put(pat, cot);
        Put(stretcher, bay);
        // Once stored, the stretcher's left wheels are turned past 290 degrees on x; taking it out
        // returns them below .1.
        Assert.True(wheels.leftWheels.localEulerAngles.x > 290 && !chairBay.gameObject.activeSelf);

        Assert.True(Tap(amb.gameObject));
        // 3.5 after the tap the doors are shut, the cot is hidden, the light scroll is at -50 and
        // the siren has played. 12 later the ambulance waits with the right door open past 1.39
        // and scroll 0, the patient back on the cot and the stretcher stored.
        Engine.Run(3.5f);
        Assert.True(amb.ambulanceDoorL.localPosition == Vector3.zero && !cot.gameObject.activeSelf && amb.lightsMaterial.GetFloat("_ScrollXSpeed") == -50);
        Assert.Contains(scene.sound.ambulanceSirenGoing, Engine.playedClips);
        Engine.Run(12);
        Assert.True(amb.isWaiting && amb.ambulanceDoorR.localPosition.z > 1.39f && amb.lightsMaterial.GetFloat("_ScrollXSpeed") == 0);
        Assert.True(cot.characterCaptured == pat.interactable && stretcher.storable.isStored);

        TakeOut(stretcher);
        Assert.True(wheels.leftWheels.localEulerAngles.x < .1f && chairBay.gameObject.activeSelf);
    }

    [Fact]
    public void ShowerRunsWhileCharacterHoversOrStandsInIt() {
        var shower = Spot("Shower");
        var water = FillClips(shower.gameObject.AddComponent<ShowerParticles>());
        water.particles = Add<ParticleSystem>(shower.transform, "Water");
        var ann = Woman();
        scene.Load().Play();

        // Midway reads the particles and the running-water clip while Ann is still hovering over
        // the shower, so the water must run before she is placed.
        var hovering = Midway(() => water.particles.isPlaying && Playing(water.runningWaterClip));
        Put(ann, shower);
        Assert.True(hovering() && water.particles.isPlaying && Playing(water.runningWaterClip));

        // TakeOut on the shower drags its occupant off through the captor touch detector, which
        // must stop both the particles and the clip.
        TakeOut(shower);
        Assert.False(water.particles.isPlaying || Playing(water.runningWaterClip));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SpongeFoamsOnlyOverOccupiedShowerAndStopsWhenItLeaves(bool occupied) {
        var shower = Spot("Shower");
        var scrub = Receiver<SpongeReceiver>("Scrub", Room, new Vector3(1, 1, 1), Vector3.one);
        // The scrubber only knows the shower through showerCaptor; in the occupied row Ann is
        // seated there before load.
        scrub.showerCaptor = shower;
        scrub.spongeParticles = Add<SpongeParticles>(scrub.transform, "Foam");
        var foam = scrub.spongeParticles.particles = Add<ParticleSystem>(scrub.transform, "Bubbles");
        var sponge = Prop("Sponge", Props, Aside);
        sponge.interactableType = InteractableType.BathroomSponge;
        if (occupied) Woman().characterCaptor = shower;
        scene.Load().Play();

        var scrubbing = Midway(() => foam.isPlaying);
        Put(sponge, scrub);

        // Foam is expected mid-drag only when the shower is occupied, and never after the sponge
        // is dropped.
        Assert.Equal(occupied, scrubbing());
        Assert.False(foam.isPlaying);
    }

    [Fact]
    public void ToiletOpensForCharacterFlushesAndLocksDoorAndThrowInWhileUsed() {
        var toilet = Spot("Toilet");
        var t = toilet.gameObject.AddComponent<RoomToilet>();
        t.toiletTopView = Node("Lid", toilet.transform).transform;
        var door = Locker(Node("WcDoor", Room, new Vector3(3, 1, 1)));
        // The door and the bowl each get a collider locker; both colliders are expected off while
        // Ann sits and back on once she leaves.
        t.logicLockers = new[] { door };
        var bowl = Receiver<ToiletDisposableReceiver>("Bowl", Room, new Vector3(2.5f, 1, 1), Vector3.one * .5f);
        bowl.roomToilet = t;
        (t.disposableReceiverLogicLocker = bowl.gameObject.AddComponent<LogicLockerCollider>()).targetCollider = bowl.GetComponent<Collider>();
        var ann = Woman();
        scene.Load().Play();

        var lid = Midway(() => t.toiletTopView.localEulerAngles.x);
        Put(ann, toilet);
        // The lid is raised past 80 degrees while Ann is still being dragged over, and the flush
        // plays within 2. After she leaves and a run of 1, the lid is back under .1.
        Assert.True(lid() > 80);
        Assert.False(door.targetCollider.enabled || bowl.GetComponent<Collider>().enabled);
        Engine.Run(2);
        Assert.Contains(scene.sound.flushToilet, Engine.playedClips);

        TakeOut(toilet);
        Engine.Run(1);
        Assert.True(door.targetCollider.enabled && bowl.GetComponent<Collider>().enabled && t.toiletTopView.localEulerAngles.x < .1f);
    }

    [Fact]
    public void SheetPulledFromDispenserEmptiesItUntilNewRollRecallsSheet() {
        var d = Node("PaperDispenser", Room, new Vector3(2, 1, 1), 8).AddComponent<ToiletPaperDispenser>();
        Box(d.gameObject, Vector3.one * .3f);
        d.paperRollView = Node("Roll", d.transform);
        d.paperGroup = Node("Sheets", d.transform).transform;
        // The sheet starts inside paperGroup, and its dispose handler names paperGroup as the
        // parent to return to.
        var sheet = Prop("Sheet", d.paperGroup, Vector3.zero, typeof(DisposableProperty), typeof(SetParentOnDisposeEvent));
        sheet.GetComponent<SetParentOnDisposeEvent>().parent = d.paperGroup;
        var slot = Receiver<ToiletPaperReceiver>("RollSlot", d.transform, Vector3.zero, Vector3.one * .5f);
        var roll = Prop("NewRoll", Props, Aside, typeof(DisposableProperty));
        roll.interactableType = InteractableType.ToiletPaperRoll;
        scene.Load().Play();

        // Dragging the dispenser itself pulls the sheet out into the lobby's interactables group
        // past x -.5 and hides the roll view.
        DragOver(d.gameObject, new Vector3(-1, 1, 0));
        Assert.True(sheet.gameObject.activeSelf && sheet.transform.parent == scene.lobby.interactablesGroup && sheet.transform.position.x < -.5f && !d.paperRollView.activeSelf);

        Put(roll, slot);
        // A new roll in the slot recalls the sheet to paperGroup hidden, shows the roll view and
        // hides the dropped roll.
        Assert.True(sheet.transform.parent == d.paperGroup && !sheet.gameObject.activeSelf && d.paperRollView.activeSelf && !roll.gameObject.activeSelf);
    }

    // ---------- Helpers


    CharacterProperty Woman() {
        var c = Character("Ann", Props, Aside, CharacterAge.Adult, CharacterGender.Female);
        // Ann lives in the lobby, the room the scene opens in.
        c.characterLocation = scene.lobby;
        return c;
    }

    ReceiverStorage Bay(string name, Transform parent, Vector3 at) {
        var bay = Receiver<ReceiverStorage>(name, parent, at, Vector3.one * .5f);
        // One slot child, the place where a stored item goes.
        bay.destinationMedium = Slots(bay.transform, name + "Slot", 1);
        return bay;
    }

    static Interactable Newborn(Transform parent) {
        var baby = Prop("Newborn", parent, Aside, typeof(StorableProperty), typeof(Newborn));
        baby.GetComponent<StorableProperty>().storableType = StorableType.NewBorn;
        var n = baby.GetComponent<Newborn>();
        (n.newbornView1, n.newbornView2, n.newbornView3) = (Node("Skin0", n.transform), Node("Skin1", n.transform), Node("Skin2", n.transform));
        return baby;
    }

    static OutfitProperty Outfit(string name, Transform parent) {
        var o = Prop(name, parent, Vector3.zero, typeof(OutfitProperty)).GetComponent<OutfitProperty>();
        o.bodyPart = CharacterBodyPart.WholeBody;
        o.outfitPartsGroup = Node("Parts", o.transform).transform;
        return o;
    }

    /// <summary> The birth machine: its bed, covered button, cradle, and a newborn and a gown in its pools. </summary>
    (BirthEngine, CharacterCaptor, Interactable, OutfitProperty) BirthEngine() {
        var e = Add<BirthEngine>(Room, "BirthEngine", new Vector3(1, 0, 1));
        // Every public Transform, GameObject and ParticleSystem field of the machine gets a child
        // named after it, GameObjects one unit up; buttonTapCollider, newbornPool, gownPool and
        // the icons rely on this loop running first.
        foreach (var f in typeof(BirthEngine).GetFields()) {
            if (f.FieldType == typeof(Transform)) f.SetValue(e, Node(f.Name, e.transform).transform);
            if (f.FieldType == typeof(GameObject)) f.SetValue(e, Node(f.Name, e.transform, Vector3.up));
            if (f.FieldType == typeof(ParticleSystem)) f.SetValue(e, Add<ParticleSystem>(e.transform, f.Name));
        }
        // The button gets a .3 box and a TapReaction, then a BirthEngineButton pointing back at
        // the machine.
        Box(e.buttonTapCollider, Vector3.one * .3f).gameObject.AddComponent<TapReaction>();
        e.buttonTapCollider.AddComponent<BirthEngineButton>().birthEngine = e;
        var bed = Seat("Bed", e.transform, new Vector3(0, .5f, 0), CharacterState.LyingDown, CharacterAge.Adult);
        bed.gameObject.AddComponent<BirthEngineCharacterReceiver>().birthEngine = e;
        e.cradleStorage = Bay("Cradle", Room, new Vector3(2.5f, 1, 1));
        e.cradleStorage.gameObject.AddComponent<BirthEngineBabyReceiver>().birthEngine = e;
        // The newborn and the gown are created inside the pools that the reflection loop made.
        return (e, bed, Newborn(e.newbornPool), Outfit("Gown", e.gownPool));
    }

    static readonly Vector3 Aside = new Vector3(-1, .5f, -1);
    CharacterCaptor Spot(string name) => Seat(name, Room, new Vector3(1, .5f, 1), CharacterState.Seated, CharacterAge.Adult);
    /// <summary>
    /// Drags a thing's touch detector onto the world position of a seat or storage.
    /// </summary>
    static void Put(Component what, Component on) => DragOver(what.GetComponent<Interactable>().touchDetector, on.transform.position);
    /// <summary> Drags a stored prop, or a captor's occupant, away. </summary>
    static void TakeOut(Component c) => DragToScreen((c as Interactable)?.touchDetector ?? c.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject, new Vector2(300, 300));

    /// <summary> What `read` gives while the finger still holds a 30-frame drag started now. </summary>
    static Func<T> Midway<T>(Func<T> read) {
        T seen = default;
        // DOTween fires the read .45 after this call; until then the closure returns default(T),
        // so Midway is set up before the drag it measures.
        DOVirtual.DelayedCall(.45f, () => seen = read());
        return () => seen;
    }
}
