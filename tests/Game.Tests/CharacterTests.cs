/*
 * Checks how characters sit in seats, hold and wear items, change outfits and looks, and react
 * through pose, face and voice. Each test builds characters, seats and props with the helpers at
 * the bottom, fills in component fields, then loads the scene and usually plays it, since starting
 * outfits, held items, appearance and captors are applied at load. Drop and DragOver move a touch
 * detector to a world point in one call. Results are read from captor and wearing fields,
 * transform parents, active children via Shown, animator bools via Animator, and
 * Engine.playedClips. A few tests call a component method directly, such as SetState,
 * ToggleHaircut or OnStateEnter, instead of driving input.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CharacterTests : GameTest {
    /// <summary>
    /// Drag targets on either side of the scene at height 0.5, three units apart.
    /// </summary>
    static readonly Vector3 left = new Vector3(-1.5f, .5f, 0), right = new Vector3(1.5f, .5f, 0);
    /// <summary>
    /// Animator bools of which at least one is set when a character likes a new outfit.
    /// </summary>
    static readonly string[] likes = { "RandomLike1", "RandomLike2", "RandomLike3", "DressUp" };

    [Fact]
    public void CharacterDroppedOnSeatSitsAndIsDraggedOffIntoTheRoom() {
        var seat = Chair();
        var kid = Kid();
        scene.Load().Play();

        // Dropping the kid on the seat captures it: the seat records it, reparents it, makes its
        // body kinematic and sets the sit pose.
        Drop(kid, seat.transform.position);
        Assert.Equal(kid.interactable, seat.characterCaptured);
        Assert.Equal(seat.transformParentWhenCaptured, kid.transform.parent);
        Assert.True(kid.interactable.interactableRigidbody.isKinematic && Animator(kid).GetBool("PositionSit"));
        Assert.Contains(scene.sound.characterCaptured, Engine.playedClips);
        // While seated, the kid's own touch detector can't be touched, so it is dragged off
        // through the seat's detector instead.
        Assert.False(MainScene.Touchable(kid.touchDetectors[0].gameObject));

        // Dragging the seat's detector to the left releases the kid to Idle under Props; the seat
        // is at x 1.5 and left at x -1.5, so more than one unit apart.
        MainScene.DragOver(OffSeat(seat), left);
        Assert.Null(kid.characterCaptor);
        Assert.Equal(CharacterState.Idle, kid.stateController.characterState);
        Assert.Equal(Props, kid.transform.parent);
        Assert.True(Vector3.Distance(kid.transform.position, seat.transform.position) > 1);
    }

    [Fact]
    public void SeatReactionsFollowTheCharacterOnAndOff() {
        var seat = Chair();
        // FillClips gives the component its capture and release clips, both later searched for in
        // playedClips.
        var clips = MainScene.FillClips(seat.gameObject.AddComponent<PlayClipOnCharacterCaptured>());
        clips.onCharacterCapturedParticles = MainScene.Add<ParticleSystem>(seat.transform, "Sparkles");
        seat.gameObject.AddComponent<CloseEyesOnCharacterCaptured>();
        // The locker holds a unit box in the room whose collider is turned off while a character
        // is seated.
        var locker = MainScene.Node("Locked", Room).AddComponent<LogicLockerCollider>();
        locker.targetCollider = MainScene.Box(locker.gameObject, Vector3.one);
        seat.gameObject.AddComponent<DisableColliderWhenCharacterCaptured>().logicLockerCollider = locker;
        var shown = MainScene.Box(MainScene.Node("Shown", Room), Vector3.one);
        // This collider works the other way round to the locker: on only while captured.
        seat.gameObject.AddComponent<ToggleCollidersOnCharacterCaptorEvent>().colliderActiveWhenCaptured = shown;
        var kid = Kid();
        scene.Load().Play();

        Drop(kid, seat.transform.position);
        Assert.Contains(clips.onCharacterCapturedClip, Engine.playedClips);
        Assert.True(clips.onCharacterCapturedParticles.isPlaying && shown.enabled);
        // On capture the eyes close and the locker's collider is disabled.
        Assert.False(kid.containerEyesNormal.gameObject.activeSelf || locker.targetCollider.enabled);

        MainScene.DragOver(OffSeat(seat), left);
        Assert.Contains(clips.onCharacterReleasedClip, Engine.playedClips);
        Assert.True(locker.targetCollider.enabled && !shown.enabled);
    }

    [Theory]
    [InlineData(CharacterAge.Kid, true)]
    [InlineData(CharacterAge.Baby, true)]
    [InlineData(CharacterAge.Adult, false)]
    public void SeatTakesOnlyTheAgesOfItsSpots(CharacterAge age, bool seated) {
        var seat = Chair(CharacterAge.Kid, CharacterAge.Baby);
        // Spot 1 is switched to lying down; only the baby ends up with PositionSleeping, so it is
        // placed in that spot.
        seat.characterSpots[1].characterState = CharacterState.LyingDown;
        var c = Kid(age);
        scene.Load().Play();

        Drop(c, seat.transform.position);

        // Kid and baby match the seat's spots and are captured; an adult matches none.
        Assert.Equal(seated, c.characterCaptor == seat);
        Assert.Equal(age == CharacterAge.Baby, Animator(c).GetBool("PositionSleeping"));
    }

    [Fact]
    public void ItemsFallOutOfTheHandsWhenSeated() {
        var seat = Chair();
        var drop = seat.gameObject.AddComponent<ReleaseWearableWhenCapturedEvent>();
        drop.leftHandReleasePosition = MainScene.Node("DropL", Room, new Vector3(1, 0, 0)).transform;
        drop.rightHandReleasePosition = MainScene.Node("DropR", Room, new Vector3(2, 0, 0)).transform;
        var kid = Kid();
        // Both toys start in the hands, then fall at their release positions when the kid is
        // seated.
        var toys = Holds(kid, Item("ToyL", CharacterBodyPart.LeftArm), Item("ToyR", CharacterBodyPart.RightArm));
        scene.Load().Play();

        Drop(kid, seat.transform.position);

        Assert.Equal(drop.leftHandReleasePosition.position, toys[0].transform.position);
        Assert.Equal(drop.rightHandReleasePosition.position, toys[1].transform.position);
        Assert.All(toys, t => Assert.Equal(Props, t.transform.parent));
        // Both hands are emptied, and smoke plays as the items drop.
        Assert.True(kid.leftHandInteractable == null && scene.effects.smokeParticles.isPlaying);
    }

    [Fact]
    public void HatDroppedOnHeadIsWornWithItsEffects() {
        var kid = Kid();
        var hat = Hat();
        // Worn items are placed at this local offset under the head container.
        hat.positionOnWearing = new Vector3(0, .2f, 0);
        var sound = MainScene.FillClips(hat.gameObject.AddComponent<PlayClipOnWearableEvent>());
        var views = hat.gameObject.AddComponent<SwitchViewOnWearableEvent>();
        views.viewOnWearing = MainScene.Node("Worn", hat.transform);
        views.viewOnReleased = MainScene.Node("Loose", hat.transform);
        var feather = hat.gameObject.AddComponent<ToggleGameObjectOnWearableEvents>();
        feather.target = MainScene.Node("Feather", hat.transform);
        scene.Load().Play();

        // The wearable switches views and turns on the feather node when worn, and plays its wear
        // clip.
        Drop(hat, kid.containerHead.position);

        Assert.Equal(hat, kid.headInteractable);
        Assert.Equal(kid.containerHead, hat.transform.parent);
        Assert.Equal(hat.positionOnWearing, hat.transform.localPosition);
        // The worn hat's touch detector is turned off, so it no longer takes drags of its own.
        Assert.False(hat.interactable.touchDetector.activeSelf);
        // With no hat-hair group set, the hair container still shows only Haircut1.
        Assert.Equal(new[] { "Haircut1" }, Shown(kid.containerHair));
        Assert.Contains(sound.onWearedClip, Engine.playedClips);
        Assert.True(views.viewOnWearing.activeSelf && !views.viewOnReleased.activeSelf && feather.target.activeSelf);
    }

    [Fact]
    public void ItemInTheSameSlotIsPushedOut() {
        var kid = Kid();
        // The old cap starts on the head; Holds returns the array, so its first item is that cap.
        var old = Holds(kid, Item("OldCap", CharacterBodyPart.Head))[0];
        var cap = Item("Cap", CharacterBodyPart.Head);
        scene.Load().Play();

        Drop(cap, kid.containerHead.position);

        Assert.Equal(cap, kid.headInteractable);
        Assert.True(old.characterWearingThis == null && old.transform.parent == Props);
        // The pushed-out cap gets its touch detector back and is thrown up, with upward velocity.
        Assert.True(old.interactable.touchDetector.activeSelf && old.interactable.interactableRigidbody.velocity.y > 0);
    }

    [Theory]
    [InlineData(CharacterAge.Baby, CharacterAge.Kid, false)]
    [InlineData(CharacterAge.Baby, CharacterAge.Baby, true)]
    [InlineData(CharacterAge.Kid, CharacterAge.Adult, false)]
    [InlineData(CharacterAge.Adult, CharacterAge.Baby, true)]
    public void HandsTakeItemsMadeForTheirAge(CharacterAge age, CharacterAge itemAge, bool held) {
        var c = Kid(age);
        var toy = Item("Toy", CharacterBodyPart.RightArm, CharacterBodyPart.LeftArm);
        toy.allowedCharacterAge = itemAge;
        scene.Load().Play();

        Drop(toy, c.containerHandL.position);

        Assert.Equal(held, c.leftHandInteractable == toy);
    }

    [Theory]
    [InlineData(false, true, false, CharacterBodyPart.LeftArm, false)]
    [InlineData(true, true, false, CharacterBodyPart.LeftArm, true)]
    [InlineData(true, true, true, CharacterBodyPart.LeftArm, false)]
    [InlineData(false, false, false, CharacterBodyPart.Head, false)]
    [InlineData(false, true, false, CharacterBodyPart.Head, true)]
    public void SeatRulesWhatASeatedCharacterTakes(bool allowGrab, bool allowOutfit, bool handFull, CharacterBodyPart part, bool taken) {
        var kid = Kid();
        // The captor is assigned directly, without seating, so only its rules are exercised.
        kid.characterCaptor = Chair();
        kid.characterCaptor.allowGrabInteractables = allowGrab;
        kid.characterCaptor.allowChangeOutfit = allowOutfit;
        if (handFull) Holds(kid, Item("Held", CharacterBodyPart.LeftArm));
        var item = Item("Item", part);
        scene.Load().Play();

        // Detector finds the extremity detector of that body part, so the item is dropped right on
        // the left hand or head.
        Drop(item, Detector(kid, part).transform.position);

        Assert.Equal(taken, item.characterWearingThis == kid);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void DraggingALimbTakesItsItemElseTheCharacter(bool holding) {
        var kid = Kid();
        var toy = Item("Toy", CharacterBodyPart.LeftArm);
        if (holding) Holds(kid, toy);
        scene.Load().Play();
        var at = kid.transform.position;

        var data = MainScene.DragOver(Detector(kid, CharacterBodyPart.LeftArm), right);

        // The dragged object must be the pointerDrag target and end more than one unit further
        // right than the kid started.
        var dragged = holding ? (InteractableProperty)toy : kid;
        Assert.Equal(dragged.gameObject, data.pointerDrag);
        Assert.True(dragged.transform.position.x - at.x > 1);
        Assert.Equal(holding, kid.transform.position == at);
        // In both cases the left hand ends empty and the toy lies under Props.
        Assert.True(kid.leftHandInteractable == null && toy.transform.parent == Props);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CharacterLooksAtTheFreeHandOfferedAnItem(bool handFull) {
        var kid = Kid();
        if (handFull) Holds(kid, Item("Held", CharacterBodyPart.LeftArm));
        var toy = Item("Toy", CharacterBodyPart.LeftArm);
        scene.Load().Play();
        var animator = Animator(kid);

        // Grab keeps the finger down over the left hand, so the look pose can be read mid-drag.
        var data = MainScene.Grab(toy.interactable.touchDetector, MainScene.Over(kid.containerHandL.position));
        // The kid turns its head (LookRight) only when the left hand is free to take the toy, and
        // LookLeft is never set here.
        Assert.Equal(!handFull, animator.GetBool("LookRight"));
        Assert.False(animator.GetBool("LookLeft"));

        // Moving the drag away to the right side clears the look.
        MainScene.Hold(data, MainScene.Over(right));
        Assert.False(animator.GetBool("LookRight"));
    }

    [Fact]
    public void CharactersStartDressedAndHolding() {
        var kid = Kid();
        // Starting outfits and wearables are applied on Load, without stepping.
        var shirt = Wears(kid, Outfit("Shirt", CharacterBodyPart.BodyTop))[0];
        var toy = Holds(kid, Item("Toy", CharacterBodyPart.RightArm, CharacterBodyPart.LeftArm))[0];
        scene.Load();

        Assert.Equal(kid.containerBody, shirt.bodyUp.parent);
        // The worn shirt's pieces go onto the body container while the shirt object itself and the
        // default shirt are hidden.
        Assert.False(shirt.gameObject.activeSelf || kid.containerBody.Find("Character_Shirt_Default").gameObject.activeSelf);
        // The toy fits either hand but starts in the right one.
        Assert.Equal(kid.containerHandR, toy.transform.parent);
        // No like bool is set at start; a like is only expected when an outfit is dropped on.
        Assert.DoesNotContain(likes, Animator(kid).GetBool);
    }

    [Fact]
    public void TopDroppedOnBodyReplacesTheOnePiece() {
        var kid = Kid();
        var dress = Wears(kid, Outfit("Dress", CharacterBodyPart.WholeBody))[0];
        var top = Outfit("Top", CharacterBodyPart.BodyTop);
        scene.Load().Play();

        Drop(top, kid.containerBody.position);

        // Dropping a new top sets one of the like bools; love particles play exactly when the like
        // is RandomLike2 or RandomLike3 (likes[1..3] is indices 1 and 2).
        Assert.Contains(likes, Animator(kid).GetBool);
        Assert.Equal(likes[1..3].Any(Animator(kid).GetBool), scene.effects.loveParticles.isPlaying);
        Assert.True(dress.gameObject.activeSelf);
        // The replaced dress comes back as its own object with its pieces returned to its parts
        // group.
        Assert.Equal(dress.outfitPartsGroup, dress.pelvis.parent);
        Assert.True(top.sleeveLeft.parent == kid.containerArmUpL && top.bodyUp.parent == kid.containerBody);
        Assert.False(kid.containerBody.Find("Character_Shirt_Default").gameObject.activeSelf || kid.outfit.torsoGroup.gameObject.activeSelf);
        // With the one-piece gone and only a top worn, the brief is shown.
        Assert.True(kid.containerHip.Find("Character_Brief").gameObject.activeSelf);
        // The worn top is hidden and kept under the character.
        Assert.True(!top.gameObject.activeSelf && top.transform.parent == kid.transform);
    }

    [Fact]
    public void OnePieceDroppedOnBodyDressesWithSparkles() {
        var kid = Kid();
        var clothes = Wears(kid, Outfit("Shirt", CharacterBodyPart.BodyTop), Outfit("Pants", CharacterBodyPart.BodyBottom));
        var dress = Outfit("Dress", CharacterBodyPart.WholeBody);
        scene.Load().Play();

        Drop(dress, kid.containerBody.position);

        // Both shirt and pants are taken off and shown again as loose objects.
        Assert.All(clothes, c => Assert.True(c.gameObject.activeSelf));
        Assert.True(dress.pelvis.parent == kid.containerHip && dress.legUpLeft.parent == kid.containerLegUpL);
        Assert.False(kid.containerHip.Find("Character_Brief").gameObject.activeSelf);
        Assert.True(scene.effects.changeClothesParticles.isPlaying);
        Assert.Contains(scene.sound.OnSuccess, Engine.playedClips);
    }

    [Theory]
    [InlineData(CharacterAge.Baby, CharacterAge.Baby, null, true)]
    [InlineData(CharacterAge.Baby, CharacterAge.Kid, null, false)]
    [InlineData(CharacterAge.Kid, CharacterAge.Baby, null, false)]
    [InlineData(CharacterAge.Kid, CharacterAge.Kid, false, false)]
    [InlineData(CharacterAge.Kid, CharacterAge.Kid, true, true)]
    public void OutfitsFitTheirAgeAndTheSeat(CharacterAge outfitAge, CharacterAge age, bool? seatAllows, bool dressed) {
        var c = Kid(age);
        if (seatAllows != null) {
            // The seat is made for the kid's own age, so only allowChangeOutfit decides.
            c.characterCaptor = Chair(age);
            c.characterCaptor.allowChangeOutfit = seatAllows.Value;
        }
        var dress = Outfit("Dress", CharacterBodyPart.WholeBody);
        dress.restrictCharacterAge = outfitAge;
        scene.Load().Play();

        Drop(dress, c.containerBody.position);

        Assert.Equal(dressed, c.outfit.characterOutfitTop == dress);
        Assert.Equal(dressed, dress.bodyUp.parent == c.containerBody);
    }

    [Fact]
    public void AppearanceStartsAsSetAndToggles() {
        var kid = Kid();
        var look = kid.GetComponent<CharacterAppearance>();
        // Set before Load, so the starting look applies without stepping.
        look.startingHaircut = 1; look.startingHairColor = 1; look.startingBeard = 2; look.startingEyeColor = 1; look.startingSkinColor = 2;
        scene.Load();

        // Haircut 1 with colour 1 shows Haircut1 and, under child 1, Color1.
        Assert.Equal(new[] { "Haircut1", "Color1" }, Shown(kid.containerHair).Concat(Shown(kid.containerHair.GetChild(1))));
        // Beard 2 shows Beard1, so beard values are one above the child index.
        Assert.Equal(new[] { "Beard1", "Color1" }, Shown(kid.containerBeard).Concat(Shown(kid.containerBeard.GetChild(1))));
        Assert.Equal(new[] { "Color1" }, Shown(kid.containerEyesNormal));
        // Skin 2 is shown both in the first skin group and on the sick mouth.
        Assert.Equal(new[] { "Skin2", "Skin2" }, Shown(look.skinGroups[0]).Concat(Shown(kid.containerMouthSick)));

        // Each toggle moves to the next value: haircut 1 goes to 0, beard 2 to none shown, skin 2
        // to 0.
        look.ToggleHaircut(); look.ToggleBeard(); look.ToggleSkinColor();
        // After the haircut toggle the colour is read under child 0, the newly shown haircut, and
        // colour 1 is kept.
        Assert.Equal(new[] { "Haircut0", "Color1" }, Shown(kid.containerHair).Concat(Shown(kid.containerHair.GetChild(0))));
        Assert.Empty(Shown(kid.containerBeard));
        Assert.Equal(new[] { "Skin0" }, Shown(look.skinGroups[0]));
    }

    [Fact]
    public void HatSwapsHairForTheHatVariantUntilTakenOff() {
        var kid = Kid(CharacterAge.Adult);
        // Slots builds two hat-hair nodes under the head, used as the hair replacement group while
        // a hat is worn.
        var hatHair = kid.GetComponent<CharacterAppearance>().replaceWithHatHairGroup = Slots(kid.containerHead, "HatHair", 2);
        var hat = Hat();
        scene.Load().Play();

        Drop(hat, kid.containerHead.position);
        Assert.Empty(Shown(kid.containerHair));
        // Wearing the hat hides the normal hair and shows the first hat-hair node.
        Assert.Equal(new[] { "HatHair0" }, Shown(hatHair));

        // Dragging the head detector takes the hat off, which brings back Haircut0 and hides the
        // hat-hair group.
        MainScene.DragOver(Detector(kid, CharacterBodyPart.Head), right);
        Assert.Null(kid.headInteractable);
        Assert.Equal(new[] { "Haircut0" }, Shown(kid.containerHair));
        Assert.False(hatHair.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(CharacterState.Seated, "PositionSit", false, false, null)]
    [InlineData(CharacterState.LyingDownHappy, "PositionSleeping", true, false, null)]
    [InlineData(CharacterState.OpeningMouth, null, false, true, "kidMaleOpenMouth")]
    [InlineData(CharacterState.Drinking, null, false, true, "characterDrinking")]
    public void StateShowsPoseFaceAndVoice(CharacterState state, string trigger, bool smile, bool mouth, string clip) {
        var kid = Kid();
        scene.Load().Play();

        // SetState is called directly, with no drag needed.
        kid.stateController.SetState(state);

        Assert.True(trigger == null || Animator(kid).GetBool(trigger));
        Assert.Equal(!smile, kid.containerEyesNormal.gameObject.activeSelf);
        Assert.Equal(mouth, kid.containerMouth.gameObject.activeSelf);
        Assert.True(clip == null || clip == Engine.playedClips.Last().name);
    }

    [Theory]
    [InlineData(CharacterAge.Kid, CharacterSpecies.Human, 1.6f)]
    [InlineData(CharacterAge.NonHumanoid, CharacterSpecies.Dog, 5f)]
    public void EatingLastsItsTimeThenThePreviousStateReturns(CharacterAge age, CharacterSpecies species, float seconds) {
        var c = Kid(age, species: species);
        scene.Load().Play();
        var animator = Animator(c);
        bool human = species == CharacterSpecies.Human;

        c.stateController.SetState(CharacterState.Eating);
        Engine.Run(.1f);
        Assert.Equal(human, c.containerMouth.gameObject.activeSelf && Engine.playedClips.Contains(scene.sound.characterEating));
        Assert.Equal(!human, animator.GetBool("AnimalEat"));
        // Total time is now seconds - 0.2 (1.4 s for the kid), still eating, so the stand pose is
        // not back.
        Engine.Run(seconds - .3f);
        Assert.False(animator.GetBool("PositionStand"));
        // Now at seconds + 0.2 (1.8 s for the kid), the previous stand pose returns and the mouth
        // is closed.
        Engine.Run(.4f);
        Assert.True(animator.GetBool("PositionStand") && !c.containerMouth.gameObject.activeSelf);
    }

    [Fact]
    public void IdleCharacterBlinksAndStrikesRandomPoses() {
        var kid = Kid();
        scene.Load().Play();
        kid.stateController.SetState(CharacterState.Idle);
        float lowest = 1;

        // The eyes' lowest y scale over 250 steps must fall below 0.5, which shows a blink.
        for (int i = 0; i < 250; i++) {
            Engine.Step();
            lowest = Mathf.Min(lowest, kid.containerEyesNormal.localScale.y);
        }
        // Eighty more seconds give idle time to set at least one random pose bool.
        Engine.Run(80);

        Assert.True(lowest < .5f);
        Assert.Contains(new[] { "RandomPose1", "RandomPose2", "RandomPose3", "RandomPose4", "RandomPoseShrug" }, Animator(kid).GetBool);
    }

    [Theory]
    [InlineData(CharacterState.Idle, "EyesNormal")]
    [InlineData(CharacterState.SeatedHappy, "EyesSmile")]
    public void AnimatorStateEnterSetsEyesPlaysClipAndFiresEvent(CharacterState state, string eyes) {
        var kid = Kid();
        // The behaviour is created directly and OnStateEnter is called by hand with a default
        // state info and layer 0.
        var enter = ScriptableObject.CreateInstance<CharacterStateMachineBehaviour>();
        enter.showNormalEyes = true;
        enter.onEnterStateClip = MainScene.Clip("Wave");
        bool fired = false;
        enter.onEnterStateEvent.AddListener(() => fired = true);
        scene.Load().Play();
        kid.stateController.SetState(state);
        // Surprise eyes are shown first, so the enter call must itself switch the eyes.
        kid.stateController.ShowEyesSurprise();

        enter.OnStateEnter(Animator(kid), default, 0);

        // Exactly one Eyes node is shown: normal for Idle, smile for a happy seated state, even
        // though showNormalEyes is set in both cases.
        Assert.Equal(new[] { eyes }, Shown(kid.view).Where(n => n.StartsWith("Eyes")));
        Assert.Contains(enter.onEnterStateClip, Engine.playedClips);
        Assert.True(fired);
    }

    [Theory]
    [InlineData(CharacterAge.Kid, CharacterGender.Male, CharacterSpecies.Human, "kidMalePickup")]
    [InlineData(CharacterAge.Adult, CharacterGender.Female, CharacterSpecies.Android, "droidPickup")]
    [InlineData(CharacterAge.Adult, CharacterGender.Female, CharacterSpecies.Human, "adultFemalePickup")]
    [InlineData(CharacterAge.NonHumanoid, CharacterGender.Female, CharacterSpecies.Cat, "cat2Pickup")]
    [InlineData(CharacterAge.Baby, CharacterGender.Male, CharacterSpecies.Human, "babyPickup")]
    public void PickedUpCharacterSaysItsVoice(CharacterAge age, CharacterGender gender, CharacterSpecies species, string clip) {
        var c = Kid(age, gender, species);
        scene.Load().Play();

        // Dropping the character to the right makes it picked up and then released, which plays
        // its pickup voice.
        Drop(c, right);

        // The clip is matched by name, picked by age, gender and species.
        Assert.Contains(clip, Engine.playedClips.Select(p => p.name));
    }

    [Fact]
    public void StunnedStarsKeepSpinning() {
        var stars = MainScene.Add<Stunned>(scene.root.transform, "Stars");
        stars.rotateVector = new Vector3(0, 0, 90);
        scene.Load();

        Engine.Run(.5f);

        // At 90 degrees a second for 0.5 s the stars turn about 45 degrees; the check allows 40 to
        // 50.
        Assert.InRange(stars.transform.localEulerAngles.z, 40, 50);
    }

    // ---------- Helpers


    CharacterProperty Kid(CharacterAge age = CharacterAge.Kid, CharacterGender gender = CharacterGender.Male, CharacterSpecies species = CharacterSpecies.Human) =>
        MainScene.Character("Kid", Props, new Vector3(-1.5f, 0, 1), age, gender, species);

    /// <summary>
    /// With no ages given the seat accepts kids only.
    /// </summary>
    CharacterCaptor Chair(params CharacterAge[] ages) =>
        MainScene.Seat("Chair", Room, new Vector3(1.5f, .5f, 1), CharacterState.Seated, ages.Length > 0 ? ages : new[] { CharacterAge.Kid });

    /// <summary>
    /// The seat's own touch detector, used to drag a seated character off.
    /// </summary>
    static GameObject OffSeat(CharacterCaptor seat) => seat.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject;

    /// <summary>
    /// Any number of allowed body parts; one used for slot tests, two for items that fit either
    /// hand.
    /// </summary>
    WearableProperty Item(string name, params CharacterBodyPart[] parts) {
        var item = MainScene.Prop(name, Props, new Vector3(0, .5f, -.5f), typeof(WearableProperty)).GetComponent<WearableProperty>();
        item.allowedBodyPart = parts;
        return item;
    }

    WearableProperty Hat() {
        var hat = Item("Hat", CharacterBodyPart.Head);
        // The flag and the HideHairOnWeared component are both set so the hat hides hair when
        // worn.
        hat.hideHairOnWearing = true;
        hat.gameObject.AddComponent<HideHairOnWeared>();
        return hat;
    }

    /// <summary>
    /// Sets the starting outfits and returns the same array, so tests can index the pieces they
    /// passed.
    /// </summary>
    static OutfitProperty[] Wears(CharacterProperty c, params OutfitProperty[] outfits) =>
        c.GetComponent<CharacterOutfit>().startingOutfit = outfits;

    /// <summary>
    /// Drags a prop by its touch detector and drops it at a point, returning the drag data.
    /// </summary>
    static PointerEventData Drop(InteractableProperty p, Vector3 at) => MainScene.DragOver(p.interactable.touchDetector, at);

    /// <summary>
    /// Like Wears, but for starting held or worn items.
    /// </summary>
    static WearableProperty[] Holds(CharacterProperty c, params WearableProperty[] items) =>
        c.GetComponent<CharacterOutfit>().startingWearables = items;

    OutfitProperty Outfit(string name, CharacterBodyPart part) {
        var outfit = MainScene.Prop(name, Props, new Vector3(.5f, .5f, -.5f), typeof(OutfitProperty)).GetComponent<OutfitProperty>();
        outfit.bodyPart = part;
        // Four part nodes under a parts group, enough to check where sleeve, body, pelvis and leg
        // end up when worn.
        var parts = outfit.outfitPartsGroup = MainScene.Node("Parts", outfit.transform).transform;
        outfit.sleeveLeft = MainScene.Node("SleeveL", parts).transform;
        outfit.bodyUp = MainScene.Node("BodyUp", parts).transform;
        outfit.pelvis = MainScene.Node("Pelvis", parts).transform;
        outfit.legUpLeft = MainScene.Node("LegUpL", parts).transform;
        return outfit;
    }

    /// <summary>
    /// The character's Animator sits on its view object.
    /// </summary>
    static Animator Animator(CharacterProperty c) => c.view.GetComponent<Animator>();

    /// <summary>
    /// First throws if the character has no extremity detector for that body part.
    /// </summary>
    static GameObject Detector(CharacterProperty c, CharacterBodyPart part) =>
        c.GetComponentsInChildren<CharacterExtremityTouchDetector>().First(d => d.detectorBodyPart == part).gameObject;

    /// <summary>
    /// Names of the active direct children of a group, in child order; inactive children and deeper
    /// nodes are left out.
    /// </summary>
    static string[] Shown(Transform group) => group.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
}
