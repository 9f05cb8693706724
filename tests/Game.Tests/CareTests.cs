/*
 * Checks how characters drink, eat, get groomed, fall sick and are healed, with each test building
 * a small scene, setting component fields, then calling scene.Load().Play() and driving pointer
 * input. Props and their fields must be set up before Load, since fields such as
 * drinkAmountOnStart, hasContentOnStart and virusOnStart are read as the scene starts. Input goes
 * through Hold and Move, which keep the finger down for a number of steps at 50 per second, and
 * ends with MainScene.Lift or a one-shot MainScene.DragOver. Results are read back from component
 * fields, active flags, particle states and the shared Engine.playedClips list.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class CareTests : GameTest {
    [Fact]
    public void CupHeldAtFaceIsDrunkUntilEmpty() {
        var man = Man();
        var cup = Cup();
        // FillClips returns the component it filled, so the depleted clip can be captured here and
        // searched for in Engine.playedClips later.
        var depleted = MainScene.FillClips(cup.gameObject.AddComponent<PlayClipOnDrinkDepleted>()).drinkDepletedClip;
        var views = cup.gameObject.AddComponent<SwitchViewOnDrinkDepleted>();
        views.viewOnDrinkFull = MainScene.Node("Full", cup.transform.Find("View"));
        views.viewOnDrinkDepleted = MainScene.Node("Empty", cup.transform.Find("View"));
        // A single drink type fills both content slots with tea, so the cup shows tea whichever
        // slot the drinkable picks.
        Contents(cup, DrinkType.Tea);
        // The machine is only needed at the end, as the place where the emptied cup is refilled
        // and its view switches back to full.
        var (machine, _) = TeaMachine();
        scene.Load().Play();

        // One second at the mouth opens it and starts the drinking clip, but leaves the cup part
        // full: between 60 and 99 from a starting 100.
        var hold = Hold(cup, man.containerMouth.position, 1);
        Assert.True(man.containerMouth.gameObject.activeSelf);
        Assert.Contains(scene.sound.characterDrinking, Engine.playedClips);
        Assert.InRange(cup.drinkable.drinkAmount, 60, 99);
        // Two more seconds at the mouth are enough to empty it, which hides the liquid group,
        // closes the mouth, swaps to the empty view and plays the depleted clip.
        Move(hold, man.containerMouth.position, 2);

        Assert.False(cup.drinkable.contentGroup.gameObject.activeSelf);
        Assert.False(man.containerMouth.gameObject.activeSelf);
        Assert.True(views.viewOnDrinkDepleted.activeSelf);
        Assert.False(views.viewOnDrinkFull.activeSelf);
        Assert.Contains(depleted, Engine.playedClips);

        // Held under the tea machine for one second, the empty cup is refilled, so the full view
        // comes back and the empty view hides.
        Move(hold, machine.transform.position, 1);
        Assert.True(views.viewOnDrinkFull.activeSelf);
        Assert.False(views.viewOnDrinkDepleted.activeSelf);
        MainScene.Lift(hold);
    }

    [Theory]
    [InlineData(CharacterSpecies.Human, CharacterAge.Adult, 10, false)]
    [InlineData(CharacterSpecies.Dog, CharacterAge.Adult, 100, false)]
    [InlineData(CharacterSpecies.Human, CharacterAge.Kid, 100, false)]
    [InlineData(CharacterSpecies.Human, CharacterAge.Adult, 100, true)]
    public void CupIsNotDrunkByWhomItDoesNotSuitNorWhenNearlyEmptyNorOnceTakenAway(CharacterSpecies species, CharacterAge age, float amount, bool takenAway) {
        // Each case fails one condition: 10 is nearly empty, a dog is the wrong species, a kid is
        // outside the cup's Adult-only ages, and the last case is a suitable adult whose cup is
        // pulled away.
        var man = Man(age, species);
        var cup = Cup(amount);
        scene.Load().Play();

        // Only the taken-away case stays at the mouth for a shorter time (1 s), so that some
        // drinking happens before the cup leaves.
        var hold = Hold(cup, man.containerMouth.position, takenAway ? 1 : 2);
        // Moving 1.5 units to the left of the character takes the cup off the mouth while the
        // finger stays down.
        if (takenAway) Move(hold, man.transform.position + new Vector3(-1.5f, 0, 0), .5f);
        var drunk = cup.drinkable.drinkAmount;
        Engine.Run(1);

        // For refused cases the range collapses to exactly the start amount, so nothing was drunk
        // at all; the taken-away case must have drunk part of a full cup (60 to 99).
        Assert.InRange(drunk, takenAway ? 60 : amount, takenAway ? 99 : amount);
        // A further second of running must not change the amount, showing that drinking has
        // stopped and the mouth has closed.
        Assert.Equal(drunk, cup.drinkable.drinkAmount);
        Assert.False(man.containerMouth.gameObject.activeSelf);
        MainScene.Lift(hold);
    }

    [Fact]
    public void CupHeldUnderTeaMachineIsRefilledWithTea() {
        var (machine, pour) = TeaMachine();
        var cup = Cup(50);
        // Water is returned first and shown at the start, so switching to tea is visible by the
        // active flags.
        var (water, tea) = Contents(cup, DrinkType.Water, DrinkType.Tea);
        // The probe counts refill events, so the final check of one proves the event fires exactly
        // once for one refill.
        var probe = cup.gameObject.AddComponent<RefillProbe>();
        scene.Load().Play();

        // Pour particles, the machine clip and the refill sound should all start while the cup is
        // still held, before the second below runs.
        var hold = Hold(cup, machine.transform.position, 1);
        Assert.True(pour.particles.isPlaying);
        Assert.Contains(pour.audioClip, Engine.playedClips);
        Assert.Contains(scene.sound.liquidRefill, Engine.playedClips);
        Engine.Run(1);

        Assert.False(pour.particles.isPlaying);
        Assert.True(tea.activeSelf);
        Assert.False(water.activeSelf);
        // Refilling sets the amount to the full 100 and the liquid group back to unit scale,
        // starting from 50.
        Assert.Equal(100, cup.drinkable.drinkAmount);
        Assert.Equal(Vector3.one, cup.drinkable.contentGroup.localScale);
        Assert.Equal(1, probe.refills);
        MainScene.Lift(hold);
    }

    [Theory]
    [InlineData(70, DrinkType.Tea)]
    [InlineData(50, DrinkType.Water)]
    public void TeaMachineLeavesCupTooFullOrForOtherDrinks(float amount, DrinkType content) {
        var (machine, pour) = TeaMachine();
        var cup = Cup(amount);
        Contents(cup, content);
        scene.Load().Play();

        // The hold is lifted at once after 1.5 s, and all checks are on what happened during that
        // time.
        MainScene.Lift(Hold(cup, machine.transform.position, 1.5f));

        Assert.False(pour.particles.isPlaying);
        Assert.Equal(amount, cup.drinkable.drinkAmount);
        Assert.DoesNotContain(pour.audioClip, Engine.playedClips);
    }

    [Fact]
    public void JugHeldOverCupPoursJuiceAndReleasingItStopsTheTilt() {
        var cup = Cup(30);
        var (water, juice) = Contents(cup, DrinkType.Water, DrinkType.OrangeJuice);
        // The receiver area around the cup is what lets a jug find it; it is 0.4 units on a side
        // and centred on the cup.
        MainScene.Receiver<DrinkablePropertyReceiver>("CupArea", cup.transform, default, Vector3.one * .4f);
        var jug = Jug(DrinkType.OrangeJuice);
        scene.Load().Play();

        // 0.8 s over the cup is enough to fill it from 30 to 100 and switch its shown content from
        // water to juice.
        var hold = Hold(jug, cup.transform.position, .8f);
        Assert.True(juice.activeSelf);
        Assert.False(water.activeSelf);
        Assert.Equal(100, cup.drinkable.drinkAmount);
        Assert.True(jug.GetComponent<DrinkDispenser>().isDispensing);
        // While dispensing, the jug's view is moved off its rest position; that offset is what is
        // checked to be undone after release.
        Assert.NotEqual(Vector3.zero, jug.view.transform.localPosition);
        MainScene.Lift(hold);
        // Half a second after lifting gives the view time to return to exactly zero.
        Engine.Run(.5f);

        Assert.False(jug.GetComponent<DrinkDispenser>().isDispensing);
        Assert.Equal(Vector3.zero, jug.view.transform.localPosition);
    }

    [Theory]
    [InlineData(DrinkType.Tea, true)]
    [InlineData(DrinkType.OrangeJuice, false)]
    public void JugDoesNotPourAnUnsupportedDrinkNorWhenEmpty(DrinkType drink, bool hasContent) {
        var cup = Cup(30);
        Contents(cup, DrinkType.OrangeJuice);
        MainScene.Receiver<DrinkablePropertyReceiver>("CupArea", cup.transform, default, Vector3.one * .4f);
        var jug = Jug(drink);
        // hasContentOnStart is read when the scene starts, so it must be set before Load.
        jug.GetComponent<DrinkDispenser>().hasContentOnStart = hasContent;
        scene.Load().Play();

        var hold = Hold(jug, cup.transform.position, 1);

        Assert.Equal(30, cup.drinkable.drinkAmount);
        Assert.False(jug.GetComponent<DrinkDispenser>().isDispensing);
        MainScene.Lift(hold);
    }

    [Fact]
    public void PickingUpCupWithRefillOnTouchFillsIt() {
        var cup = Cup(20);
        cup.gameObject.AddComponent<RefillDrinkOnTouch>();
        var man = Man();
        scene.Load().Play();
        // 2.5 s at the mouth drains the 20 units completely, so the cup is empty before it is
        // picked up again.
        MainScene.Lift(Hold(cup, man.containerMouth.position, 2.5f)); // drunk empty

        // Holding it in place for 0.02 s gives one step, enough for the touch to trigger the
        // refill.
        var hold = Hold(cup, cup.transform.position, .02f);

        Assert.Equal(100, cup.drinkable.drinkAmount);
        // Refill restores both the amount and the liquid group's scale and visibility that
        // emptying had changed.
        Assert.Equal(Vector3.one, cup.drinkable.contentGroup.localScale);
        Assert.True(cup.drinkable.contentGroup.gameObject.activeSelf);
        MainScene.Lift(hold);
    }

    [Fact]
    public void FoodDroppedOnMouthIsEatenAndDisposed() {
        var man = Man();
        var food = Food();
        scene.Load().Play();

        // Half a second over the mouth opens it and plays the adult male open-mouth clip before
        // the food is let go.
        var hold = Hold(food, man.containerMouth.position, .5f);
        Assert.True(man.containerMouth.gameObject.activeSelf);
        Assert.Contains(scene.sound.adultMaleOpenMouth, Engine.playedClips);
        MainScene.Lift(hold);
        // Shortly after release the food starts shrinking and the eating sound plays; it is
        // disabled by 0.7 s and the mouth closes by 2.2 s.
        Engine.Run(.2f);

        Assert.Contains(scene.sound.characterEating, Engine.playedClips);
        Assert.True(food.view.transform.localScale.x < .8f);
        Engine.Run(.5f);
        Assert.False(food.gameObject.activeSelf);
        Engine.Run(1.5f);
        Assert.False(man.containerMouth.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(CharacterSpecies.Cat, CharacterAge.Adult)]
    [InlineData(CharacterSpecies.Human, CharacterAge.Baby)]
    public void FoodIsRefusedByAnimalsAndUnsupportedAges(CharacterSpecies species, CharacterAge age) {
        var man = Man(age, species);
        var food = Food();
        scene.Load().Play();

        // DragOver drops the food over the mouth in one call, and a second of running gives any
        // eating time to start.
        MainScene.DragOver(food.touchDetector, man.containerMouth.position);
        Engine.Run(1);

        Assert.True(food.gameObject.activeSelf);
        Assert.DoesNotContain(scene.sound.characterEating, Engine.playedClips);
    }

    [Theory]
    [InlineData(typeof(HairBrushCharacterInteraction), "Hair/Haircut1")]
    [InlineData(typeof(ChangeHairColorOnDrag), "Hair/Haircut0/Color1")]
    [InlineData(typeof(ShaverCharacterInteraction), "Beard/Beard0")]
    [InlineData(typeof(SunscreenCharacterInteraction), "Skin/Skin1")]
    public void ToolHeldOnHeadChangesLookEverySecondWithSparkle(Type tool, string shown) {
        var man = Man();
        // The tool type is attached as a component, so the same helper builds any of the four
        // tools.
        var item = MainScene.Prop("Tool", Props, new Vector3(-1, .5f, 0), tool);
        scene.Load().Play();
        var view = man.transform.Find("View");
        Assert.False(view.Find(shown).gameObject.activeSelf);

        // 1.2 s on the head covers one change, which is then checked along with the success
        // sparkle placed within 0.5 units of the head and the success clip.
        MainScene.Lift(Hold(item, man.containerHead.position, 1.2f));

        Assert.True(view.Find(shown).gameObject.activeSelf);
        Assert.True(scene.effects.successParticles.isPlaying);
        Assert.True(Vector3.Distance(man.containerHead.position, scene.effects.successParticles.transform.position) < .5f);
        Assert.Contains(scene.sound.OnSuccess, Engine.playedClips);
        // The tool is not used up by the change and stays active.
        Assert.True(item.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(typeof(HairBrushCharacterInteraction), CharacterAge.Baby, CharacterGender.Male)]
    [InlineData(typeof(ShaverCharacterInteraction), CharacterAge.Adult, CharacterGender.Female)]
    [InlineData(typeof(ShaverCharacterInteraction), CharacterAge.Kid, CharacterGender.Male)]
    public void BrushSkipsBabiesAndShaverAnyoneButMen(Type tool, CharacterAge age, CharacterGender gender) {
        var man = MainScene.Character("Someone", Props, new Vector3(.5f, 0, 0), age, gender);
        var item = MainScene.Prop("Tool", Props, new Vector3(-1, .5f, 0), tool);
        scene.Load().Play();

        MainScene.Lift(Hold(item, man.containerHead.position, 1.5f));

        // Both counts must stay at zero, so neither a haircut nor a beard was applied in any case.
        Assert.Equal(0, man.appearance.hairNum + man.appearance.numBeard);
        Assert.DoesNotContain(scene.sound.OnSuccess, Engine.playedClips);
    }

    [Fact]
    public void ItemOverFaceOpensMouthUntilItLeaves() {
        var man = Man();
        var spoon = MainScene.Prop("Spoon", Props, new Vector3(-1, .5f, 0), typeof(OpenMouthOnCharacterDrag));
        // Only adults are listed, and the character from Man is an adult, so the mouth is expected
        // to open.
        spoon.GetComponent<OpenMouthOnCharacterDrag>().supportedAges = new[] { CharacterAge.Adult };
        scene.Load().Play();

        var hold = Hold(spoon, man.containerMouth.position, .5f);
        Assert.True(man.containerMouth.gameObject.activeSelf);
        Assert.Contains(scene.sound.adultMaleOpenMouth, Engine.playedClips);
        // Moving 1.5 units left of the character takes the spoon off the face, which must close
        // the mouth again.
        Move(hold, man.transform.position + new Vector3(-1.5f, 0, 0), .5f);

        Assert.False(man.containerMouth.gameObject.activeSelf);
        MainScene.Lift(hold);
    }

    [Fact]
    public void ItemOverBodyPartPlaysItsClipAtMostEveryThreeSeconds() {
        var man = Man();
        var toy = MainScene.Prop("Toy", Props, new Vector3(-1, .5f, 0), typeof(PlayClipOnCharacterDrag));
        var clip = toy.GetComponent<PlayClipOnCharacterDrag>();
        clip.characterAge = CharacterAge.Adult;
        clip.characterBodyPart = CharacterBodyPart.Head;
        clip.clipOnCharacterDrag = MainScene.Clip("Giggle");
        scene.Load().Play();

        // A 4 s hold with a clip that repeats no sooner than every 3 s leaves room for exactly two
        // plays, which is what the count checks.
        MainScene.Lift(Hold(toy, man.containerHead.position, 4));

        Assert.Equal(2, Engine.playedClips.FindAll(c => c == clip.clipOnCharacterDrag).Count);
    }

    [Fact]
    public void VirusDroppedOnHeadInfectsCharacter() {
        var man = Man();
        var virus = Virus();
        // The wobble's transform is a fresh node under View, so any rotation away from identity
        // shows the hover made it move.
        var wobble = virus.gameObject.AddComponent<Virus_Anim>();
        wobble.virusTransform = MainScene.Node("Body", virus.transform.Find("View")).transform;
        var pill = MainScene.Prop("Pill", Props, new Vector3(-1, .5f, 0), typeof(CureWhenEaten), typeof(DisposableProperty));
        scene.Load().Play();

        // While the virus hovers over the head the eyes show surprise.
        var hold = Hold(virus.GetComponent<Interactable>(), man.containerHead.position, .5f);
        Assert.True(man.containerEyesSuprise.gameObject.activeSelf);
        Assert.NotEqual(Quaternion.identity, wobble.virusTransform.localRotation);
        // Moving away returns the normal eyes with no smile, before going back to the head and
        // letting go.
        Move(hold, new Vector3(-1.5f, .5f, 0), .5f);
        Assert.True(man.containerEyesNormal.gameObject.activeSelf && !man.containerEyesSmile.gameObject.activeSelf);
        Move(hold, man.containerHead.position, .5f);
        MainScene.Lift(hold);

        Assert.True(man.disease.isInfected);
        Assert.True(man.containerEyesSick.gameObject.activeSelf);
        Assert.True(man.containerMouthSick.gameObject.activeSelf);
        Assert.True(virus.sickParticles.isPlaying);
        Assert.Contains(scene.sound.characterInfected, Engine.playedClips);
        Assert.False(virus.gameObject.activeSelf);
        // On infection the infection particles are moved under the character's diseases container
        // and shown, while the virus itself is hidden.
        Assert.Equal(man.disease.characterDiseasesContainer, virus.infectionParticles.transform.parent);
        Assert.True(virus.infectionParticles.activeSelf);

        MainScene.DragOver(pill.touchDetector, man.containerHead.position);
        // A pill then cures at once: not infected, normal eyes, no smile.
        Assert.Equal((false, true, false), (man.disease.isInfected, man.containerEyesNormal.gameObject.activeSelf, man.containerEyesSmile.gameObject.activeSelf));
    }

    [Theory]
    [InlineData(CharacterSpecies.Android, false)]
    [InlineData(CharacterSpecies.Human, true)]
    public void VirusSparesAndroidsAndTheAlreadySick(CharacterSpecies species, bool sick) {
        var man = Man(species: species);
        if (sick) man.GetComponent<CharacterDisease>().virusOnStart = Virus();
        var virus = Virus();
        scene.Load().Play();

        // In both cases the second virus must stay active and the infected clip must not play.
        MainScene.DragOver(virus.GetComponent<Interactable>().touchDetector, man.containerHead.position);

        Assert.Equal(sick, man.disease.isInfected);
        Assert.True(virus.gameObject.activeSelf);
        Assert.DoesNotContain(scene.sound.characterInfected, Engine.playedClips);
    }

    [Fact]
    public void CharacterWithVirusOnStartIsSick() {
        var man = Man();
        // virusOnStart is read when the scene loads, so Load without stepping already leaves the
        // character sick and the virus hidden.
        var virus = man.GetComponent<CharacterDisease>().virusOnStart = Virus();
        scene.Load().Play();

        Assert.True(man.disease.isInfected);
        Assert.True(man.containerEyesSick.gameObject.activeSelf);
        Assert.False(man.containerEyesNormal.gameObject.activeSelf);
        Assert.True(man.containerMouthSick.gameObject.activeSelf);
        Assert.False(virus.gameObject.activeSelf);
    }

    [Fact]
    public void PillDroppedOnSickHeadCuresAndVirusPopsOut() {
        var man = Man();
        var virus = man.GetComponent<CharacterDisease>().virusOnStart = Virus();
        var pill = MainScene.Prop("Pill", Props, new Vector3(-1, .5f, 0), typeof(CureWhenEaten), typeof(DisposableProperty));
        scene.Load().Play();

        MainScene.DragOver(pill.touchDetector, man.containerHead.position);

        Assert.False(man.disease.isInfected);
        Assert.True(man.containerEyesNormal.gameObject.activeSelf);
        Assert.False(man.containerMouthSick.gameObject.activeSelf);
        Assert.Contains(scene.sound.characterCured, Engine.playedClips);
        Assert.True(scene.effects.cureParticles.isPlaying);
        Assert.False(pill.gameObject.activeSelf);
        Assert.True(virus.gameObject.activeSelf);
        // On cure the virus is shown again and moved out under Props, where physics acts on it.
        Assert.Equal(Props, virus.transform.parent);
        Engine.Run(1);
        // After one second it must have fallen to the floor at y 0 and come fully to rest.
        Assert.True(virus.transform.position.y == 0 && virus.GetComponent<Rigidbody>().velocity == Vector3.zero);
    }

    [Theory]
    [InlineData(CharacterSpecies.Android, true)]
    [InlineData(CharacterSpecies.Human, false)]
    public void PillIsNotTakenByAndroidsNorTheHealthy(CharacterSpecies species, bool sick) {
        var man = Man(species: species);
        var virus = Virus();
        if (sick) man.GetComponent<CharacterDisease>().virusOnStart = virus;
        var pill = MainScene.Prop("Pill", Props, new Vector3(-1, .5f, 0), typeof(CureWhenEaten), typeof(DisposableProperty));
        scene.Load().Play();

        MainScene.DragOver(pill.touchDetector, man.containerHead.position);

        Assert.Equal(sick, man.disease.isInfected);
        Assert.True(pill.gameObject.activeSelf);
        Assert.DoesNotContain(scene.sound.characterCured, Engine.playedClips);
    }

    [Fact]
    public void SickCharacterDroppedInHealerPodIsCured() {
        var man = Man();
        var virus = man.GetComponent<CharacterDisease>().virusOnStart = Virus();
        // The pod is a seat for seated adults placed in the lobby, and its parent holds the extra
        // nodes LabHealer drives.
        var pod = MainScene.Seat("Healer", scene.lobby.transform, new Vector3(-1.5f, .5f, 0), CharacterState.Seated, CharacterAge.Adult);
        var healer = pod.gameObject.AddComponent<LabHealer>();
        var holder = pod.transform.parent;
        healer.leftDoor = MainScene.Node("LeftDoor", holder).transform;
        healer.rightDoor = MainScene.Node("RightDoor", holder).transform;
        healer.healerOn = MainScene.Node("HealerOn", holder);
        healer.healerParticles = MainScene.Add<ParticleSystem>(holder, "HealerParticles");
        // The virus is released at this outlet node, whose world position is compared with the
        // virus after healing.
        healer.virusReleasePosition = MainScene.Node("Outlet", holder, new Vector3(.5f, -.5f, -.5f)).transform;
        var podTouch = pod.transform.Find("TouchDetector");
        // The locker disables the pod's own touch collider while healing, so the pod cannot be
        // used mid-cycle.
        healer.touchDetectorLogicLocker = podTouch.gameObject.AddComponent<LogicLockerCollider>();
        healer.touchDetectorLogicLocker.targetCollider = podTouch.GetComponent<Collider>();
        scene.Load().Play();

        // Dragging the sick character onto the pod starts the cycle, which plays the door-open
        // clip straight away.
        MainScene.DragOver(man.interactable.touchDetector, pod.transform.position);
        Assert.Contains(scene.sound.healerDoorOpen, Engine.playedClips);
        Engine.Run(2);
        Assert.True(healer.healerOn.activeSelf);
        Assert.True(healer.healerParticles.isPlaying);
        // After 2 s the healer is running and the left door is closed, checked as an angle of 0
        // rounded to one decimal place.
        Assert.Equal(0, Quaternion.Angle(Quaternion.identity, healer.leftDoor.localRotation), 1);
        Assert.False(healer.touchDetectorLogicLocker.targetCollider.enabled);
        // Four more seconds, six in all, reach the end of the cycle: cured, virus released, healer
        // off, the right door at 90 degrees and the collider back on.
        Engine.Run(4);

        Assert.False(man.disease.isInfected);
        Assert.True(man.containerEyesNormal.gameObject.activeSelf);
        Assert.True(virus.gameObject.activeSelf);
        Assert.Equal(healer.virusReleasePosition.position, virus.transform.position);
        Assert.False(healer.healerOn.activeSelf);
        Assert.Equal(90, Quaternion.Angle(Quaternion.identity, healer.rightDoor.localRotation), 0);
        Assert.True(healer.touchDetectorLogicLocker.targetCollider.enabled);
    }

    // ---------- Helpers


    CharacterProperty Man(CharacterAge age = CharacterAge.Adult, CharacterSpecies species = CharacterSpecies.Human) {
        // A male character at x 0.5 under Props, with the given age and species.
        var man = MainScene.Character("Man", Props, new Vector3(.5f, 0, 0), age, CharacterGender.Male, species);
        // A diseases container is added under the view, since infection moves the virus's
        // infection particles into it.
        man.GetComponent<CharacterDisease>().characterDiseasesContainer = MainScene.Node("Diseases", man.transform.Find("View")).transform;
        return man;
    }

    /// <summary>
    /// Default amount 100 gives a full cup; other tests start part full with 10, 20, 30, 50 or 70.
    /// </summary>
    Interactable Cup(float amount = 100) {
        var cup = MainScene.Prop("Cup", Props, new Vector3(-1, .5f, 0), typeof(DrinkableProperty));
        var drink = cup.GetComponent<DrinkableProperty>();
        // Only adults may drink, which is why kid characters are refused in the drinking tests.
        drink.supportedAges = new[] { CharacterAge.Adult };
        drink.drinkAmountOnStart = amount;
        // The liquid node under View is what is scaled, shown and hidden as the amount changes.
        drink.contentGroup = MainScene.Node("Liquid", cup.transform.Find("View")).transform;
        return cup;
    }

    static (GameObject, GameObject) Contents(Interactable cup, DrinkType first, DrinkType? second = null) {
        var content = cup.gameObject.AddComponent<DrinkablePropertyContent>();
        var liquid = cup.GetComponent<DrinkableProperty>().contentGroup;
        // Each slot gets a new node named after its drink under the liquid group; with no second
        // type the first is used twice, so there are always two entries.
        content.drinkContents = new[] { first, second ?? first }.Select(t => new DrinkContent { contentType = t, contentObject = MainScene.Node(t.ToString(), liquid) }).ToArray();
        // Returned in the order given, which tests use to check that the shown content has
        // switched.
        return (content.drinkContents[0].contentObject, content.drinkContents[1].contentObject);
    }

    (StaticDrinkDispenser, WaterTeaMachineDispenser) TeaMachine() {
        // A 0.5-unit receiver at (1.5, 1, 0) in the lobby that pours tea into cups held in it.
        var machine = MainScene.Receiver<StaticDrinkDispenser>("TeaMachine", scene.lobby.transform, new Vector3(1.5f, 1, 0), Vector3.one * .5f);
        machine.dispenserDrinkType = DrinkType.Tea;
        var pour = MainScene.FillClips(machine.gameObject.AddComponent<WaterTeaMachineDispenser>());
        pour.particles = MainScene.Add<ParticleSystem>(machine.transform, "Pour");
        return (machine, pour);
    }

    Interactable Jug(DrinkType drink) {
        var jug = MainScene.Prop("Jug", Props, new Vector3(1, .5f, 0), typeof(DrinkDispenser));
        var dispenser = jug.GetComponent<DrinkDispenser>();
        dispenser.dispenserDrinkType = drink;
        // Tilt of 60 degrees around z applied while serving.
        dispenser.servingRotation = new Vector3(0, 0, 60);
        return jug;
    }

    Interactable Food() {
        // An apple that can be eaten and disposed, which lets it disappear once eaten.
        var food = MainScene.Prop("Apple", Props, new Vector3(-1, .5f, 0), typeof(EdibleProperty), typeof(DisposableProperty));
        food.GetComponent<EdibleProperty>().supportedAges = new[] { CharacterAge.Adult };
        return food;
    }

    Virus Virus() {
        // The Virus component is returned, not the Interactable, so tests reach its particles
        // directly and call GetComponent for input.
        var virus = MainScene.Prop("Virus", Props, new Vector3(-1.5f, .5f, 0), typeof(Virus)).GetComponent<Virus>();
        // Infection particles are a plain node under View, while sick particles are a real
        // ParticleSystem whose isPlaying is checked.
        virus.infectionParticles = MainScene.Node("Infection", virus.transform.Find("View"));
        virus.sickParticles = MainScene.Add<ParticleSystem>(virus.transform, "Sick");
        return virus;
    }

    /// <summary>
    /// Counts refill events on the cup through the drink event interface; depletion is ignored.
    /// </summary>
    class RefillProbe : MonoBehaviour, IDrinkPropertyEvent {
        public int refills;
        void IDrinkPropertyEvent.OnDrinkRefill() => refills++;
        void IDrinkPropertyEvent.OnDrinkDepleted() { }
    }

    /// <summary> Picks a prop up and holds it over a world point for some seconds, without lifting the finger. </summary>
    static PointerEventData Hold(Interactable prop, Vector3 world, float seconds) =>
        MainScene.Grab(prop.touchDetector, MainScene.Over(world), (int)Math.Round(seconds * 50));

    /// <summary>
    /// Continues an existing drag with the finger still down, using the same 50-steps-per-second
    /// count as Hold, so 0.5 s is 25 steps.
    /// </summary>
    static void Move(PointerEventData data, Vector3 world, float seconds) => MainScene.Hold(data, MainScene.Over(world), (int)Math.Round(seconds * 50));
}
