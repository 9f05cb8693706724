/*
 * Tests the hospital rooms' machines: the doctor's office, the vending machine and cups, the ward
 * bed and WC sign, the lab and the operating room. Each test builds its machine in the lobby,
 * loads and plays the scene, and drops a patient or prop on it with Drop or MainScene.DragOver. It
 * then advances Engine.Run and reads transforms, shown screens, particles and Engine.playedClips.
 * Most machines come from Machine, which puts the component on a seat given the listed ages, and
 * Parts, which fills unset GameObject, Transform and ParticleSystem fields with children named
 * after them. Shown lists visible screens by those names.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class HospitalRoomTests : GameTest {
    // ---------- Doctor's office

    [Fact]
    public void AutoChairReclinesForAPatientAndRestsWhenDraggedAway() {
        // The chair's seat is given the Kid age, matching the kid patient.
        var chair = Machine<DoctorsOfficeAutoChair>(out var seat, CharacterAge.Kid);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();

        Drop(kid, seat);
        Engine.Run(.5f);
        // After .5 the chair is reclined, with the top at 65 degrees on x and the leg at 335, to
        // one decimal; once the patient is dragged off, the top returns to 30 and the leg to 0.
        Assert.Equal(65, chair.chairTop.localEulerAngles.x, 1);
        Assert.Equal(335, chair.chairLeg.localEulerAngles.x, 1);

        TakeOff(seat);
        Engine.Run(.5f);
        Assert.Equal(30, chair.chairTop.localEulerAngles.x, 1);
        Assert.Equal(0, chair.chairLeg.localEulerAngles.x, 1);
    }

    [Theory]
    [InlineData(CharacterAge.Kid, CharacterSpecies.Human, "kidScreen", "scannerFinished")]
    [InlineData(CharacterAge.Teen, CharacterSpecies.Human, "teenScreen", "scannerFinished")]
    [InlineData(CharacterAge.Adult, CharacterSpecies.Human, "adultScreen", "scannerFinished")]
    [InlineData(CharacterAge.Adult, CharacterSpecies.Android, "errorScreen", "machineError")]
    [InlineData(CharacterAge.Baby, CharacterSpecies.Human, "errorScreen", "machineError")]
    public void BodyAnalyzerScansThenShowsTheResultForAgeAndSpecies(CharacterAge age, CharacterSpecies species, string screen, string clip) {
        // The seat takes the row's own age, so the result depends on age and species alone: an
        // android or a baby gives the error screen and clip.
        var analyzer = Machine<DoctorsOfficeBodyAnalyzer>(out var seat, age);
        var patient = Patient(age, species: species);
        scene.Load().Play();

        Drop(patient, seat);
        // Straight after the drop only the scanning screen shows, with the laser and the
        // processing clip; 1.5 later the laser stops and the last clip played names the result.
        Assert.Equal(new[] { "scanningScreen" }, Shown(analyzer));
        Assert.True(analyzer.laser.isPlaying);
        Assert.Contains(scene.sound.scannerProcessing, Engine.playedClips);
        Engine.Run(1.5f);
        Assert.Equal(new[] { screen }, Shown(analyzer));
        Assert.False(analyzer.laser.isPlaying);
        Assert.Equal(clip, Engine.playedClips.Last().name);
    }

    [Fact]
    public void BodyAnalyzerStopsWhenThePatientLeavesMidScan() {
        var analyzer = Machine<DoctorsOfficeBodyAnalyzer>(out var seat, CharacterAge.Kid);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();

        Drop(kid, seat);
        // Leaving before the 1.5 scan time ends the scan early: standby screen, laser off, no
        // finished clip.
        TakeOff(seat);
        Engine.Run(1.5f);

        Assert.False(analyzer.laser.isPlaying);
        Assert.Equal(new[] { "standbyScreen" }, Shown(analyzer));
        Assert.DoesNotContain(scene.sound.scannerFinished, Engine.playedClips);
    }

    [Theory]
    [InlineData(CharacterAge.Teen, CharacterSpecies.Human, 1.85f, "teenScreen", "heightAnalyzerFinished")]
    [InlineData(CharacterAge.Kid, CharacterSpecies.Human, 1.5f, "kidScreen", "heightAnalyzerFinished")]
    [InlineData(CharacterAge.Adult, CharacterSpecies.Android, 2.48f, "adultScreen", "heightAnalyzerFinished")]
    [InlineData(CharacterAge.Adult, CharacterSpecies.Human, 2.48f, "adultScreen", "heightAnalyzerFinished")]
    [InlineData(CharacterAge.Adult, CharacterSpecies.Dog, 1.19f, "errorScreen", "machineError")]
    public void HeightAnalyzerMeasuresThenResetsWhenThePatientLeaves(CharacterAge age, CharacterSpecies species, float height, string screen, string clip) {
        var analyzer = Machine<DoctorsOfficeHeightAnalyzer>(out var seat, age);
        var patient = Patient(age, species: species);
        scene.Load().Play();

        Drop(patient, seat);
        Assert.True(analyzer.laser.isPlaying);
        Engine.Run(1.5f);
        // The indicator height per row is 1.85 for a teen, 1.5 for a kid, 2.48 for an adult
        // whether human or android, and 1.19 for a dog, with the error screen. 1.19 is also where
        // the indicator returns after the patient leaves.
        Assert.Equal(height, analyzer.heightIndicator.localPosition.y, 2);
        Assert.Equal(new[] { screen }, Shown(analyzer));
        Assert.Equal(clip, Engine.playedClips.Last().name);

        TakeOff(seat);
        Engine.Run(1.5f);
        Assert.Equal(1.19f, analyzer.heightIndicator.localPosition.y, 2);
        Assert.Equal(new[] { "standbyScreen" }, Shown(analyzer));
    }

    [Theory]
    [InlineData(CharacterAge.Kid, .3f)]
    [InlineData(CharacterAge.Adult, 1.2f)]
    [InlineData(CharacterAge.Baby, 0f)]
    public void KidsHeighterSlidesToTheSeatedCharactersHeight(CharacterAge age, float height) {
        var heighter = Machine<KidsHeighter>(out var seat, age);
        // The measure starts at .8, so each row must move it: to .3 for a kid, 1.2 for an adult
        // and 0 for a baby.
        heighter.heighterMeasure.localPosition = new Vector3(0, .8f, 0);
        var patient = Patient(age);
        scene.Load().Play();

        Drop(patient, seat);
        Engine.Run(.5f);

        Assert.Equal(height, heighter.heighterMeasure.localPosition.y, 2);
    }

    [Fact]
    public void PrinterPrintsASheetWhoseTakingFreesThePrinter() {
        // With two sheets, the tap is expected to print child 1, the last one, leaving child 0 in
        // the group.
        var printer = Printer(2);
        scene.Load().Play();

        MainScene.Tap(printer.gameObject);
        Engine.Run(1);
        var sheet = printer.printerPaperGroup.GetChild(1).GetComponent<Interactable>();
        Assert.Contains(scene.sound.printerOnTap, Engine.playedClips);
        Assert.True(scene.effects.tapParticles.isPlaying);
        // The printed sheet waits at (0, -.17, -.56) in the group and is not busy, so it can be
        // dragged.
        Assert.True(sheet.transform.localPosition == new Vector3(0, -.17f, -.56f));
        Assert.False(sheet.isBusy);

        MainScene.DragOver(sheet.touchDetector, new Vector3(-1, .5f, 0));
        Assert.Equal(Props, sheet.transform.parent);
        MainScene.Tap(printer.gameObject);
        // Once the printed sheet has left for the props, the remaining sheet is child 0, and the
        // next tap shows it.
        Assert.True(printer.printerPaperGroup.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void PrinterWaitsForItsSheetPrintsNothingWhenEmptyAndGetsTrashedSheetsBack() {
        var printer = Printer(1);
        var bin = MainScene.Receiver<TrashBin>("Bin", scene.lobby.transform, new Vector3(-3, .5f, 1), Vector3.one);
        scene.Load().Play();
        var sheet = printer.printerPaperGroup.GetChild(0).GetComponent<Interactable>();

        // The printer is tapped once to print its only sheet, again while the sheet still waits,
        // and a third time after the sheet is taken and the printer is empty; only the first tap
        // may play printerOnTap.
        MainScene.Tap(printer.gameObject);
        Engine.Run(1.5f);
        MainScene.Tap(printer.gameObject);
        MainScene.DragOver(sheet.touchDetector, new Vector3(-1, .5f, 0));
        Engine.Run(1);
        MainScene.Tap(printer.gameObject);
        Assert.Single(Engine.playedClips, c => c == scene.sound.printerOnTap);
        Assert.False(printer.paperView.activeSelf);

        // Dropped in the bin, the sheet returns hidden to printerPaperGroup and the paper view
        // shows again.
        MainScene.DragOver(sheet.touchDetector, bin.transform.position);
        Assert.Equal(printer.printerPaperGroup, sheet.transform.parent);
        Assert.False(sheet.gameObject.activeSelf);
        Assert.True(printer.paperView.activeSelf);
    }

    // ---------- Vending machine and cups

    [Fact]
    public void VendingMachineServesTheLastShelfBottleIntoTheTrayAndHandsItOut() {
        // Two bottles mean three shelf views. The tap serves the last pool bottle, orange juice,
        // into the tray; afterwards shelf 0 is lit and shelf 1 is dark.
        var machine = VendingMachine(DrinkType.Water, DrinkType.OrangeJuice);
        scene.Load().Play();

        MainScene.Tap(machine.gameObject);
        Assert.Contains(scene.sound.OnTapSound, Engine.playedClips);
        Assert.True(machine.poolView.dustParticles.isPlaying);
        Assert.Equal(new[] { true, false }, machine.poolView.bottleViews.Take(2).Select(v => v.gameObject.activeSelf));
        Assert.Equal(new[] { "OrangeJuice" }, Drinks(machine.rotatedBottleView));
        // After .7 the tray view rests at local y .44 and the served clip has played.
        Engine.Run(.7f);
        Assert.Equal(.44f, machine.rotatedBottleView.transform.localPosition.y, 2);
        Assert.Contains(scene.sound.vendingMachineServed, Engine.playedClips);

        // The bottle at pool index 1 is fetched before the tray is dragged, then checked to end up
        // among the props.
        var bottle = machine.pool.GetReferenceFromPool(1);
        MainScene.DragToScreen(machine.poolTouchDetector.gameObject, MainScene.ScreenPoint(new Vector3(-1, .5f, 0)));
        Assert.Equal(Props, bottle.transform.parent);
        Assert.False(machine.rotatedBottleView.gameObject.activeSelf);
        // Taking the bottle hides the tray view and re-enables the tap detector.
        Assert.True(machine.tapDetector.enabled);
    }

    [Fact]
    public void VendingMachineServesNothingWhileABottleWaitsOrWhenEmpty() {
        var machine = VendingMachine(DrinkType.Tea);
        scene.Load().Play();

        MainScene.Tap(machine.gameObject);
        Engine.Run(.7f);
        // The second Tap must be refused while the tea waits in the tray; after the tea is taken
        // the pool is empty, so the last tap serves nothing.
        Assert.False(MainScene.Tap(machine.gameObject));
        MainScene.DragToScreen(machine.poolTouchDetector.gameObject, MainScene.ScreenPoint(new Vector3(-1, .5f, 0)));
        MainScene.Tap(machine.gameObject);

        Assert.Single(Engine.playedClips, c => c == scene.sound.vendingMachineServed);
        Assert.False(machine.rotatedBottleView.gameObject.activeSelf);
        Assert.DoesNotContain(machine.poolView.bottleViews, v => v.gameObject.activeSelf);
    }

    [Fact]
    public void OrangeBottleDroppedOnTheVendingMachinePopsBackOnItsShelf() {
        var machine = VendingMachine(DrinkType.Water);
        // The returned bottle is made for this machine's pool and moved out to the props before
        // load, so the pool starts with water only.
        var returned = Bottle(machine, DrinkType.OrangeJuice);
        returned.transform.SetParent(Props);
        var slot = MainScene.Receiver<VendingMachineReactionReceiver>("ReturnSlot", machine.transform, new Vector3(0, 0, -.6f), Vector3.one);
        scene.Load().Play();

        MainScene.DragOver(returned.touchDetector, slot.transform.position);

        Assert.True(scene.effects.smokeParticles.isPlaying);
        Assert.False(returned.gameObject.activeSelf);
        Assert.Equal(machine.pool.transform, returned.transform.parent);
        // The bottle lands on shelf 1, which shows orange juice, at first scaled away from one and
        // back at one after .5.
        var shelf = machine.poolView.bottleViews[1];
        Assert.Equal(new[] { "OrangeJuice" }, Drinks(shelf));
        Assert.NotEqual(Vector3.one, shelf.transform.localScale);
        Engine.Run(.5f);
        Assert.Equal(Vector3.one, shelf.transform.localScale);
    }

    [Fact]
    public void PaperCupStackShowsOneCupForEachCupLeft() {
        var pool = MainScene.Add<InteractablesPool>(scene.lobby.transform, "CupStack", new Vector3(1.5f, 1, 1));
        var view = pool.gameObject.AddComponent<PaperGlassPoolView>();
        // There are three cup views but only two cups: the stack starts showing two, and shows one
        // after a cup is dragged off the pool.
        view.paperGlassViews = Enumerable.Range(0, 3).Select(i => MainScene.Node("Cup" + i, pool.transform.parent)).ToArray();
        pool.interactablesInPoolOnStart = new[] { MainScene.Prop("Cup", Props, default), MainScene.Prop("Cup", Props, default) };
        pool.gameObject.AddComponent<GetInteractableFromPoolOnTouch>().pool = pool;
        MainScene.Box(pool.gameObject, Vector3.one * .3f).gameObject.layer = 8;
        scene.Load().Play();
        Assert.Equal(new[] { true, true, false }, view.paperGlassViews.Select(g => g.activeSelf));

        MainScene.DragToScreen(pool.gameObject, MainScene.ScreenPoint(new Vector3(-1, .5f, 0)));

        Assert.Equal(new[] { true, false, false }, view.paperGlassViews.Select(g => g.activeSelf));
    }

    // ---------- Ward: bed and WC

    [Fact]
    public void BedRaisesForAPatientAndTheBlanketPutsThemToSleepOrWakesThem() {
        var bed = Bed(out var seat);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();

        Drop(kid, seat);
        // Within .3 the bed top is raised to 325 on x, with the raised clip and the bed's screen
        // on.
        Engine.Run(.3f);
        Assert.Equal(325, bed.bedTogglePosition.bedTop.localEulerAngles.x, 1);
        Assert.Contains(scene.sound.bedRaised, Engine.playedClips);
        Assert.True(bed.bedScreen.activeSelf);

        var sheet = bed.sheetTouchDetectorCollider.gameObject;
        // Dragging the sheet 300 pixels right covers the patient, showing the sleeping particles
        // and smiling eyes. Dragging it 300 left pulls it back to x scale .3 and brings the normal
        // eyes back.
        MainScene.DragToScreen(sheet, MainScene.ScreenPoint(sheet.transform.position) + new Vector2(300, 0));
        Assert.True(bed.sleepingParticlesObject.activeSelf);
        Assert.True(kid.containerEyesSmile.gameObject.activeSelf);

        MainScene.DragToScreen(sheet, MainScene.ScreenPoint(sheet.transform.position) - new Vector2(300, 0));
        Assert.Equal(.3f, bed.bedSheetTransform.localScale.x, 2);
        Assert.False(bed.sleepingParticlesObject.activeSelf);
        Assert.True(kid.containerEyesNormal.gameObject.activeSelf);
    }

    [Fact]
    public void KidsBedMonitorShowsWhileAPatientLiesThere() {
        var seat = MainScene.Seat("KidsBed", scene.lobby.transform, new Vector3(1, .5f, 1), CharacterState.LyingDown, CharacterAge.Kid);
        var bed = seat.gameObject.AddComponent<KidsBedCharacterReceiver>();
        bed.screenMonitor = MainScene.Node("Monitor", seat.transform);
        // The monitor starts hidden, so showing it must come from the patient lying down.
        bed.screenMonitor.SetActive(false);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();

        Drop(kid, seat);
        Assert.True(bed.screenMonitor.activeSelf);
        TakeOff(seat);
        Assert.False(bed.screenMonitor.activeSelf);
    }

    [Fact]
    public void BedLowersWhenThePatientIsDraggedAwayAndATapTogglesIt() {
        var bed = Bed(out var seat);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();
        Drop(kid, seat);

        TakeOff(seat);
        Engine.Run(.3f);
        Assert.Equal(0, bed.bedTogglePosition.bedTop.localEulerAngles.x, 1);
        Assert.False(bed.bedScreen.activeSelf);

        // Clearing the clips leaves only the two toggle taps' sounds for the exact-order check at
        // the end: bedRaised for raising, then bedLifted for lowering.
        Engine.playedClips.Clear();
        MainScene.Tap(bed.bedTogglePosition.gameObject);
        Engine.Run(1);
        Assert.Equal(325, bed.bedTogglePosition.bedTop.localEulerAngles.x, 1);
        MainScene.Tap(bed.bedTogglePosition.gameObject);
        Engine.Run(.3f);
        Assert.Equal(0, bed.bedTogglePosition.bedTop.localEulerAngles.x, 1);
        Assert.Equal(new[] { scene.sound.bedRaised, scene.sound.bedLifted }, Engine.playedClips);
    }

    [Fact]
    public void WcSignShowsOccupiedUntilTheWcAndItsStandingSpotAreBothEmpty() {
        var sign = WcSign(out var wc, out var standing);
        var kid = Patient(CharacterAge.Kid);
        var other = MainScene.Character("Other", Props, new Vector3(-2.5f, 0, 0), CharacterAge.Kid);
        scene.Load().Play();
        Drop(kid, wc);
        // Two seats share one sign: the kid sits in the WC and another character is on the
        // standing spot.
        Drop(other, standing);

        TakeOff(wc);
        Engine.Run(.3f);
        // While only the standing spot is still taken, the switch stays at x .18; it moves to -.18
        // only when both seats are free.
        Assert.Equal(.18f, sign.switchTransform.localPosition.x, 2);

        TakeOff(standing);
        Engine.Run(.3f);
        Assert.Equal(-.18f, sign.switchTransform.localPosition.x, 2);
    }

    // ---------- Lab

    [Fact]
    public void LabScannerSlidesThePatientInScansAndOutLockingTouchMeanwhile() {
        var scanner = Machine<LabScanner>(out var seat, CharacterAge.Kid);
        // The seat's own touch detector gets the scanner's locker, so the test can check that the
        // patient cannot be taken while scanning.
        var release = seat.transform.Find("TouchDetector").gameObject;
        scanner.touchDetectorLogicLocker = release.AddComponent<LogicLockerCollider>();
        scanner.touchDetectorLogicLocker.targetCollider = release.GetComponent<Collider>();
        // The stretcher starts at (0, 0, -2.85). Within 1.8 it slides to (0, .4, -1.4), and 6
        // later it is back with the scanner off, after which TakeOff frees the patient.
        scanner.labStretcher.localPosition = new Vector3(0, 0, -2.85f);
        var kid = Patient(CharacterAge.Kid);
        scene.Load().Play();

        Drop(kid, seat);
        Engine.Run(1.8f);
        Assert.True(scanner.labStretcher.localPosition == new Vector3(0, .4f, -1.4f));
        Assert.True(scanner.scannerOn.activeSelf);
        Assert.True(scanner.scannerParticles.isPlaying);
        // The last three clips, in order: both servo arms, then the healer working.
        Assert.Equal(new[] { "servoArm1", "servoArm2", "healerWorking" }, Engine.playedClips.TakeLast(3).Select(c => c.name));
        Assert.False(MainScene.Touchable(release));

        Engine.Run(6);
        Assert.True(scanner.labStretcher.localPosition == new Vector3(0, 0, -2.85f));
        Assert.False(scanner.scannerOn.activeSelf);
        TakeOff(seat);
        Assert.Null(kid.characterCaptor);
    }

    [Fact]
    public void XRayTurnsOnForASeatedPatientAndOffWhenTheyLeave() {
        var xRay = Machine<LabXRay>(out var seat, CharacterAge.Adult);
        var adult = Patient(CharacterAge.Adult);
        scene.Load().Play();

        Drop(adult, seat);
        Assert.Equal(new[] { "xRayOn" }, Shown(xRay));
        Assert.Contains(scene.sound.xRayOn, Engine.playedClips);

        TakeOff(seat);
        Assert.Equal(new[] { "xRayNeon" }, Shown(xRay));
    }

    [Fact]
    public void ColouredFlaskHeldOverTheBeakerPoursAndColoursIt() {
        // Colour 2 is expected to light the beaker's Content2 child and set a steam colour of (1,
        // .33, .74).
        var beaker = Beaker(out var mouth);
        var flask = MainScene.Prop("Flask", Props, new Vector3(-1.5f, .5f, 0), typeof(LabFlask));
        flask.interactableType = InteractableType.LabColoredFlasket;
        flask.GetComponent<LabFlask>().flasketColor = 2;
        scene.Load().Play();

        // The flask is held over the beaker's mouth in a 30-frame drag. At .2 it is tilted 60 on z
        // and pouring; .6 later it is upright again while still held, and only then is it lifted.
        var hold = MainScene.Grab(flask.touchDetector, MainScene.Over(mouth.transform.position), 30, true);
        Engine.Run(.2f);
        Assert.Equal(60, flask.view.transform.localEulerAngles.z, 1);
        Assert.Contains(scene.sound.liquidRefill, Engine.playedClips);
        Assert.Equal(new[] { "Content2" }, beaker.contentGroup.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Assert.Equal(new Color(1, .33f, .74f), beaker.steamParticles.main.startColor.color);
        Engine.Run(.6f);
        Assert.Equal(0, flask.view.transform.localEulerAngles.z, 1);
        MainScene.Lift(hold);
    }

    [Theory]
    [InlineData(StorableType.LabBeaker, true)]
    [InlineData(StorableType.Null, false)]
    public void BeakerSteamsOnlyWhileOnALabBeakerStand(StorableType standType, bool steams) {
        var beaker = Beaker(out _);
        // The beaker is stored on either stand; only a stand typed LabBeaker, matching the
        // beaker's storableType, makes it steam.
        var stand = Stand(standType);
        scene.Load().Play();

        var item = beaker.GetComponent<Interactable>();
        MainScene.DragOver(item.touchDetector, stand.transform.position);
        Assert.True(item.storable.isStored);
        Assert.Equal(steams, beaker.steamParticles.isPlaying);
        Engine.Run(.1f);

        // Moving the beaker off the stand stops the steam in both rows.
        MainScene.DragOver(item.touchDetector, new Vector3(-1.5f, .5f, 0));
        Assert.False(beaker.steamParticles.isPlaying);
    }

    [Fact]
    public void CentrifugeClosesSpinsAndReopensBlockingItsSlotsMeanwhile() {
        var stand = Stand();
        var centrifuge = stand.gameObject.AddComponent<LabCentrifugeStorage>();
        // storages is the lobby object that holds the stand.
        centrifuge.storages = stand.transform.parent.gameObject;
        Parts(centrifuge);
        var tube = MainScene.Prop("Tube", Props, new Vector3(-1.5f, .5f, 0), typeof(StorableProperty));
        scene.Load().Play();

        MainScene.DragOver(tube.touchDetector, stand.transform.position);
        // The stand's collider goes off at once, and within .3 the top closes to 0. A second later
        // it spins with the tube untouchable, and 1.4 after that it reopens to 45 and frees the
        // tube.
        Assert.False(stand.GetComponent<Collider>().enabled);
        Engine.Run(.3f);
        Assert.Equal(0, centrifuge.centrifugeTop.localEulerAngles.x, 1);
        Engine.Run(1);
        Assert.Contains(scene.sound.centrifugeSpin, Engine.playedClips);
        Assert.NotEqual(0, centrifuge.centrifugeSpinner.localEulerAngles.y, 1);
        Assert.False(MainScene.Touchable(tube.touchDetector));

        Engine.Run(1.4f);
        Assert.Contains(scene.sound.centrifugeOpen, Engine.playedClips);
        Assert.Equal(45, centrifuge.centrifugeTop.localEulerAngles.x, 1);
        Assert.True(MainScene.Touchable(tube.touchDetector));
    }

    [Fact]
    public void MicroscopeShowsTheSlidesImageUntilTheSlideIsTakenOut() {
        var microscope = Parts(Stand().gameObject.AddComponent<MicroscopeStorage>());
        var slide = MainScene.Prop("Slide", Props, new Vector3(-1.5f, .5f, 0), typeof(StorableProperty), typeof(MicroscopePlate));
        // Plate number 1 is expected to show the field named microscopeScreen2.
        slide.GetComponent<MicroscopePlate>().numPlate = 1;
        scene.Load().Play();

        MainScene.DragOver(slide.touchDetector, microscope.transform.position);
        Engine.Run(.1f);
        Assert.Equal(new[] { "microscopeScreen2" }, Shown(microscope));

        MainScene.DragOver(slide.touchDetector, new Vector3(-1.5f, .5f, 0));
        Assert.Empty(Shown(microscope));
    }

    // ---------- Operating room

    [Fact]
    public void OperatingStretcherRunsSurgeryAndCuresAnInfectedPatient() {
        var stretcher = Stretcher(out var seat);
        var arms = stretcher.operatingArms;
        var patient = InfectedPatient(out var virus);
        scene.Load().Play();

        Drop(patient, seat);
        // Half a second after the drop, the tweezers arm is down at y -.83, with the particles,
        // the first machine view and the respirator and subtleTech1 clips.
        Engine.Run(.5f);
        Assert.Equal(-.83f, arms.OperatingTweezersArm1.localPosition.y, 2);
        Assert.True(arms.operatingParticles.isPlaying);
        Assert.True(stretcher.operatingMachines[0].machineView.activeSelf);
        Assert.Contains(scene.sound.respirator, Engine.playedClips);
        Assert.Contains(scene.sound.subtleTech1, Engine.playedClips);

        // 1.5 later the infection is gone and the virus sits at virusReleasePosition; a further 1
        // plays subtleTech2.
        Engine.Run(1.5f);
        Assert.False(patient.disease.isInfected);
        Assert.True(virus.transform.position == stretcher.virusReleasePosition.position);
        Engine.Run(1);
        Assert.Contains(scene.sound.subtleTech2, Engine.playedClips);

        // Removing the patient puts the arm back to 0 within .5 and turns the particles and the
        // machine view off.
        TakeOff(seat);
        Engine.Run(.5f);
        Assert.Equal(0, arms.OperatingTweezersArm1.localPosition.y, 2);
        Assert.False(arms.operatingParticles.isPlaying);
        Assert.False(stretcher.operatingMachines[0].machineView.activeSelf);
    }

    [Fact]
    public void TakingThePatientOffTheStretcherCancelsThePendingCure() {
        Stretcher(out var seat);
        var patient = InfectedPatient(out _);
        scene.Load().Play();

        Drop(patient, seat);
        // The patient is taken off right after the drop, well before the 2 the cure needed in the
        // test above, so the infection must remain.
        TakeOff(seat);
        Engine.Run(2);

        Assert.True(patient.disease.isInfected);
    }

    [Fact]
    public void TappingTheArmsOrAMachinePausesAndResumesThemOnlyWithAPatient() {
        var stretcher = Stretcher(out var seat);
        var arms = stretcher.operatingArms;
        var machine = stretcher.operatingMachines[0];
        var patient = Patient(CharacterAge.Adult);
        scene.Load().Play();
        // TapBoth taps the arms and the machine, then runs 1. Without a patient it turns nothing
        // on; with one, the first call pauses both and the second resumes them.
        void TapBoth() { MainScene.Tap(arms.gameObject); MainScene.Tap(machine.gameObject); Engine.Run(1); }
        TapBoth();
        Assert.False(arms.operatingParticles.isPlaying);
        Assert.False(machine.machineView.activeSelf);

        Drop(patient, seat);
        TapBoth();
        Assert.Equal(0, arms.OperatingTweezersArm1.localPosition.y, 2);
        Assert.False(arms.operatingParticles.isPlaying);
        Assert.False(machine.machineView.activeSelf);

        TapBoth();
        Assert.Equal(-.83f, arms.OperatingTweezersArm1.localPosition.y, 2);
        Assert.True(machine.machineView.activeSelf);
    }

    [Fact]
    public void OperatingDeskMonitorIsOnAndBreathesWhileItsMachineViewIsShown() {
        var stretcher = Stretcher(out var seat);
        var machine = stretcher.operatingMachines[0];
        // The desk is a child of the machine view. While the machine runs, the breather's z scale
        // stays within .3 to .9; tapping the machine turns the desk screen off and resets the
        // breather to scale one.
        var desk = Parts(MainScene.Add<OperatingDeskReaction>(machine.machineView.transform, "Desk"));
        var patient = Patient(CharacterAge.Adult);
        scene.Load().Play();

        Drop(patient, seat);
        Engine.Run(.5f);
        Assert.True(desk.operatingDeskScreen.activeSelf);
        Assert.InRange(desk.operatingDeskBreather.localScale.z, .3f, .9f);

        MainScene.Tap(machine.gameObject);
        Assert.False(desk.operatingDeskScreen.activeSelf);
        Assert.Equal(Vector3.one, desk.operatingDeskBreather.localScale);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(1, -1)]
    public void OperatingLampSwingsIntoWorkLitAndBackDarkMirroredBySide(int side, int mirror) {
        var lamp = Parts(Tappable<OperatingLampReaction>("Lamp", new Vector3(-1, 2, 1)));
        // Side 0 runs with mirror 1 and side 1 with mirror -1, so side 1 expects the y and z
        // angles negated: arm at (20, 5, -15) and lamp at (0, 20, 0).
        lamp.side = side;
        scene.Load().Play();

        MainScene.Tap(lamp.gameObject);
        Engine.Run(1);
        Assert.True(lamp.operatingLampLight.activeSelf);
        AssertRotation(new Vector3(20, -5 * mirror, 15 * mirror), lamp.operatingLampArm1);
        AssertRotation(new Vector3(0, -20 * mirror, 0), lamp.operatingLamp);

        // A second tap swings the lamp back, dark, within .5: the arm at (70, 0, 0) and the lamp
        // at zero.
        MainScene.Tap(lamp.gameObject);
        Engine.Run(.5f);
        Assert.False(lamp.operatingLampLight.activeSelf);
        AssertRotation(new Vector3(70, 0, 0), lamp.operatingLampArm1);
        AssertRotation(Vector3.zero, lamp.operatingLamp);
    }

    [Theory]
    [InlineData(CharacterAge.Adult, CharacterGender.Female, false, "pregnantCharacterScreen")]
    [InlineData(CharacterAge.Adult, CharacterGender.Female, true, "normalCharacterScreen")]
    [InlineData(CharacterAge.Teen, CharacterGender.Female, false, "normalCharacterScreen")]
    [InlineData(CharacterAge.Adult, CharacterGender.Male, false, "normalCharacterScreen")]
    [InlineData(CharacterAge.Undefined, CharacterGender.Female, false, "noCharacterScreen")]
    public void UltrasoundShowsBabyNormalOrNoPatientWhileTheTransducerIsOverTheBed(CharacterAge age, CharacterGender gender, bool outfitFree, string screen) {
        var scanner = Ultrasound(out var bed, out var probe);
        // The Undefined row still makes a kid but never drops it, so the bed stays empty and the
        // no-patient screen is expected.
        var patient = Patient(age == CharacterAge.Undefined ? CharacterAge.Kid : age, gender);
        // An adult woman whose outfit is locked shows the pregnant screen; the same woman with her
        // outfit free, a teen woman or an adult man show the normal screen.
        patient.GetComponent<CharacterOutfit>().isAllowedToChangeOutfit = outfitFree;
        scene.Load().Play();
        if (age != CharacterAge.Undefined) Drop(patient, bed);

        // Held away from the belly, the probe already shows the no-patient screen with both
        // particle systems on. Over the receiver it shows the row's screen, still shown after 1.5,
        // and lifting it clears every screen.
        var hold = MainScene.Grab(probe.touchDetector, MainScene.Over(new Vector3(-1, .5f, 0)), 30, true);
        Assert.Equal(new[] { "noCharacterScreen" }, Shown(scanner));
        Assert.True(scanner.screenParticles.isPlaying);
        Assert.True(scanner.transducerParticles.isPlaying);

        MainScene.Hold(hold, MainScene.Over(scanner.transform.position), 30, true);
        Assert.Equal(new[] { screen }, Shown(scanner));
        Engine.Run(1.5f);
        Assert.Equal(new[] { screen }, Shown(scanner));

        MainScene.Lift(hold);
        Assert.Empty(Shown(scanner));
        Assert.False(scanner.screenParticles.isPlaying);
    }

    // ---------- Helpers


    CharacterProperty Patient(CharacterAge age, CharacterGender gender = CharacterGender.Male, CharacterSpecies species = CharacterSpecies.Human) =>
        MainScene.Character("Patient", Props, new Vector3(-1.5f, 0, 0), age, gender, species);

    T Machine<T>(out CharacterCaptor seat, params CharacterAge[] ages) where T : Component {
        // The seat sits at (1, .5, 1) in the lobby with the given ages, and the component goes on
        // the seat's own object, so Drop and TakeOff act on the machine's seat.
        seat = MainScene.Seat("Seat", scene.lobby.transform, new Vector3(1, .5f, 1), CharacterState.Seated, ages);
        return Parts(seat.gameObject.AddComponent<T>());
    }

    /// <summary> Gives every unset GameObject, Transform and ParticleSystem field a child named after it. </summary>
    static T Parts<T>(T c) where T : Component {
        // Only fields that are still null are filled, so anything set before Parts stays. Fields
        // come from the static type T, and each child carries its field's name, which Shown relies
        // on.
        foreach (var f in typeof(T).GetFields().Where(f => f.GetValue(c) == null))
            if (f.FieldType == typeof(GameObject)) f.SetValue(c, MainScene.Node(f.Name, c.transform));
            else if (f.FieldType == typeof(Transform)) f.SetValue(c, MainScene.Node(f.Name, c.transform).transform);
            else if (f.FieldType == typeof(ParticleSystem)) f.SetValue(c, MainScene.Add<ParticleSystem>(c.transform, f.Name));
        return c;
    }

    /// <summary> The machine's GameObject fields (its screens) that are shown. </summary>
    static string[] Shown(Component machine) => machine.GetType().GetFields()
        .Select(f => f.GetValue(machine) as GameObject).Where(g => g && g.activeSelf).Select(g => g.name).ToArray();

    static void Drop(CharacterProperty c, Component on) => MainScene.DragOver(c.GetComponent<Interactable>().touchDetector, on.transform.position);

    /// <summary>
    /// Drags the seat's captor touch detector, and with it the occupant, to (-1.5, .5, 0), the spot
    /// where Patient places characters.
    /// </summary>
    static void TakeOff(CharacterCaptor seat) =>
        MainScene.DragOver(seat.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject, new Vector3(-1.5f, .5f, 0));

    /// <summary>
    /// Comparing rotations as quaternions, to within .5 degrees, keeps equal angles written
    /// differently, such as -5 and 355, from failing.
    /// </summary>
    static void AssertRotation(Vector3 euler, Transform t) => Assert.True(Quaternion.Angle(Quaternion.Euler(euler), t.localRotation) < .5f);

    /// <summary>
    /// A lobby node with a .5 box and a TapReaction, carrying the component T.
    /// </summary>
    T Tappable<T>(string name, Vector3 position) where T : Component {
        var g = MainScene.Node(name, scene.lobby.transform, position);
        MainScene.Box(g, Vector3.one * .5f);
        g.AddComponent<TapReaction>();
        return g.AddComponent<T>();
    }

    PrinterPaperDispenser Printer(int sheets) {
        var printer = Parts(Tappable<PrinterPaperDispenser>("Printer", new Vector3(1.5f, 1, 1)));
        // Parts has already made printerPaperGroup, so the sheets go into it, and each sheet is
        // linked to its dispenser.
        for (int i = 0; i < sheets; i++)
            MainScene.Prop("Sheet", printer.printerPaperGroup, default, typeof(DisposableProperty), typeof(PrinterPaper))
                .GetComponent<PrinterPaper>().printerPaperDispenser = printer;
        return printer;
    }

    /// <summary> A bottle of each drink in the pool, a shelf view for each and one more. </summary>
    VendingMachineController VendingMachine(params DrinkType[] drinks) {
        var machine = MainScene.Add<VendingMachineController>(scene.lobby.transform, "VendingMachine", new Vector3(1.5f, 1, 1));
        machine.tapDetector = MainScene.Box(machine.gameObject, Vector3.one);
        machine.pool = MainScene.Add<InteractablesPool>(machine.transform, "Pool");
        machine.poolView = machine.pool.gameObject.AddComponent<VendingMachinePoolView>();
        machine.poolView.vendingMachineController = machine;
        machine.poolView.dustParticles = MainScene.Add<ParticleSystem>(machine.transform, "Dust");
        // drinks.Append(default) adds one view beyond the drinks: two drinks give Shelf0, Shelf1
        // and Shelf2.
        machine.poolView.bottleViews = drinks.Append(default).Select((_, i) => BottleView(machine.transform, "Shelf" + i)).ToArray();
        machine.rotatedBottleView = BottleView(machine.transform, "Tray");
        var take = MainScene.Add<GetInteractableFromPoolOnTouch>(machine.transform, "TrayTouch", new Vector3(.29f, .44f, -.85f));
        take.gameObject.layer = 8;
        machine.poolTouchDetector = MainScene.Box(take.gameObject, Vector3.one * .3f);
        take.pool = machine.pool;
        take.shouldGetLastChild = true;
        // Bottles are made in drink order, so the last drink listed is the last bottle in the
        // pool.
        machine.pool.interactablesInPoolOnStart = drinks.Select(d => Bottle(machine, d)).ToArray();
        return machine;
    }

    static Interactable Bottle(VendingMachineController machine, DrinkType drink) {
        var bottle = MainScene.Prop("Bottle", machine.pool.transform, default, typeof(DisposableProperty), typeof(AddToPoolOnDisposeEvent), typeof(VendingMachineBottleInteractable));
        // Every bottle is typed OrangeBottle, whatever its drinkType.
        bottle.interactableType = InteractableType.OrangeBottle;
        bottle.GetComponent<VendingMachineBottleInteractable>().drinkType = drink;
        bottle.GetComponent<AddToPoolOnDisposeEvent>().pool = machine.pool;
        return bottle;
    }

    static VendingMachineBottleView BottleView(Transform machine, string name) {
        var view = MainScene.Add<VendingMachineBottleView>(machine, name);
        // There is one content per DrinkType value, named after that value, so Drinks can report
        // the visible ones by name.
        view.drinkContents = System.Enum.GetValues<DrinkType>()
            .Select(d => new DrinkContent { contentObject = MainScene.Node(d.ToString(), view.transform), contentType = d }).ToArray();
        return view;
    }

    static string[] Drinks(VendingMachineBottleView view) => view.drinkContents.Where(c => c.contentObject.activeInHierarchy).Select(c => c.contentType.ToString()).ToArray();

    BedCharacterReceiver Bed(out CharacterCaptor seat) {
        seat = MainScene.Seat("Bed", scene.lobby.transform, new Vector3(1, .5f, 1), CharacterState.LyingDown, CharacterAge.Kid);
        var bed = Parts(seat.gameObject.AddComponent<BedCharacterReceiver>());
        bed.bedTogglePosition = Parts(Tappable<BedTogglePosition>("Frame", new Vector3(1, .5f, 1.8f)));
        bed.bedTogglePosition.bedCharacterReceiver = bed;
        // The sheet's touch area sits beside the bed at z -.5 in the lobby, with a one-unit box.
        var sheet = MainScene.Node("SheetTouch", seat.transform.parent, new Vector3(0, 0, -.5f), 8);
        bed.sheetTouchDetectorCollider = MainScene.Box(sheet, Vector3.one);
        sheet.AddComponent<BedSheetTouchDetector>().bedCharacterReceivers = new[] { bed };
        return bed;
    }

    HallwaySwitcher WcSign(out CharacterCaptor wc, out CharacterCaptor standing) {
        var sign = Parts(MainScene.Add<HallwaySwitcher>(scene.lobby.transform, "WcSign"));
        CharacterCaptor Spot(float x) {
            var spot = MainScene.Seat("WC", scene.lobby.transform, new Vector3(x, .5f, 1), CharacterState.Seated, CharacterAge.Kid);
            // Both spots link the same sign.
            spot.gameObject.AddComponent<EmbebedRestroomCaptor>().hallwaySwitcher = sign;
            return spot;
        }
        wc = Spot(1);
        standing = Spot(2.5f);
        return sign;
    }

    LabBeaker Beaker(out LabBeakerFlasketReceiver mouth) {
        var beaker = Parts(MainScene.Prop("Beaker", Props, new Vector3(1, .5f, 1), typeof(StorableProperty), typeof(LabBeaker)).GetComponent<LabBeaker>());
        beaker.GetComponent<StorableProperty>().storableType = StorableType.LabBeaker;
        // Five content children, Content-1 to Content3, go under the group that Parts made.
        for (int i = -1; i < 4; i++) MainScene.Node("Content" + i, beaker.contentGroup);
        mouth = MainScene.Receiver<LabBeakerFlasketReceiver>("Mouth", beaker.transform, new Vector3(0, .5f, 0), Vector3.one * .5f);
        mouth.beaker = beaker;
        return beaker;
    }

    ReceiverStorage Stand(StorableType type = StorableType.Null) {
        var stand = MainScene.Receiver<ReceiverStorage>("Stand", scene.lobby.transform, new Vector3(2, 1, 1), Vector3.one);
        // One slot; the stand's type defaults to StorableType.Null.
        stand.destinationMedium = Slots(stand.transform, "Slot", 1);
        stand.storageType = type;
        return stand;
    }

    OperatingStretcherCaptor Stretcher(out CharacterCaptor seat) {
        var stretcher = Machine<OperatingStretcherCaptor>(out seat, CharacterAge.Adult);
        stretcher.operatingArms = Parts(Tappable<OperatingArmsReaction>("Arms", new Vector3(-1, 2, 1)));
        var machine = Parts(Tappable<OperatingStretcherMachineReaction>("Monitor", new Vector3(2.5f, 1, 1)));
        // The machine view starts hidden so the tests can see it switched on.
        machine.machineView.SetActive(false);
        stretcher.operatingMachines = new[] { machine };
        return stretcher;
    }

    CharacterProperty InfectedPatient(out Virus virus) {
        var patient = Patient(CharacterAge.Adult);
        virus = Parts(MainScene.Prop("Virus", Props, new Vector3(-2.5f, .5f, 0), typeof(Virus)).GetComponent<Virus>());
        var disease = patient.GetComponent<CharacterDisease>();
        // The disease gets the patient's head as its container and the virus prop as its starting
        // virus.
        disease.characterDiseasesContainer = patient.containerHead;
        disease.virusOnStart = virus;
        return patient;
    }

    UltrasoundReceiver Ultrasound(out CharacterCaptor bed, out Interactable probe) {
        // This bed is given both adult and teen ages, covering the teen and adult rows.
        bed = MainScene.Seat("Bed", scene.lobby.transform, new Vector3(1, .5f, 1), CharacterState.LyingDown, CharacterAge.Adult, CharacterAge.Teen);
        var scanner = Parts(MainScene.Receiver<UltrasoundReceiver>("Belly", scene.lobby.transform, new Vector3(1, 1.2f, 1), Vector3.one * .5f));
        scanner.characterCaptor = bed;
        probe = MainScene.Prop("Transducer", Props, new Vector3(-2.5f, .5f, 0), typeof(UltrasoundTransducer));
        probe.interactableType = InteractableType.UltrasoundTransducer;
        // The probe is linked to the receiver directly, as well as being typed
        // UltrasoundTransducer.
        probe.GetComponent<UltrasoundTransducer>().ultrasoundReceiver = scanner;
        return scanner;
    }
}
