/*
 * Tests for the vet, kitchen, bank and shop props of the town room. Each test builds its objects
 * with the helpers at the bottom, then calls scene.Load().Play(), and only then drives input
 * through MainScene.Tap, DragOver and Grab/Hold/Lift. Engine.Run moves time forward between steps.
 * The checks read transforms, active flags, particle state and the clips collected in
 * Engine.playedClips. The helpers put objects under the shared Room and Props parents, and
 * hand-wire the references that the components under test read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TownRoomTests : GameTest {
    // ---------- Vet

    [Fact]
    public void AnimalOnScaleSinksLidUntilTakenOff() {
        // The seat stands at (1.5, .5, 1) and takes only NonHumanoid characters, because no ages
        // are passed.
        var scale = Seat<VetScale>();
        // The lid rests at y .27, and the test expects a 0.05 drop to .22 while the dog sits on
        // the scale.
        scale.scaleLid = Node("Lid", new Vector3(0, .27f, 0));
        var dog = Pet(CharacterSpecies.Dog);
        scene.Load().Play();

        // Put drags the dog's touch detector onto the scale's position.
        Put(dog, scale);
        Engine.Run(.5f);
        Assert.Equal(.22f, scale.scaleLid.localPosition.y, 3);
        Heard(S.scaleLid);

        // TakeOff drags the seat's captor touch detector away to (-1.5, .5, 0), which releases the
        // dog.
        TakeOff(scale);
        Engine.Run(.5f);
        Assert.Equal(.27f, scale.scaleLid.localPosition.y, 3);
    }

    [Theory]
    [InlineData(CharacterSpecies.Cat, CharacterAge.NonHumanoid, true)]
    [InlineData(CharacterSpecies.Human, CharacterAge.Kid, false)]
    public void OperatingTableMonitorBeepsOnlyForAnimals(CharacterSpecies species, CharacterAge age, bool monitorOn) {
        // The table takes both ages. The NotNull check on characterCaptor then shows that both
        // patients are seated, so the monitor difference comes from the patient, not from a
        // refusal.
        var table = Seat<VetOperatingTable>(CharacterAge.NonHumanoid, CharacterAge.Kid);
        table.vetOperatingScreen = Obj("Monitor");
        // The monitor starts hidden, so activeSelf is true only if the table switched it on.
        table.vetOperatingScreen.SetActive(false);
        var patient = Pet(species, age);
        scene.Load().Play();

        Put(patient, table);
        Assert.NotNull(patient.characterCaptor);
        Assert.Equal(monitorOn, table.vetOperatingScreen.activeSelf);
        Assert.Equal(monitorOn, Engine.playedClips.Contains(S.heartMonitor));

        TakeOff(table);
        // Taking the patient off hides the monitor in both cases.
        Assert.False(table.vetOperatingScreen.activeSelf);
    }

    [Fact]
    public void TappingOperatingLampSwingsItOverTableAndBack() {
        // TapMachine gives the lamp a .5 box collider and a TapReaction at (-1, 1.5, 1).
        var lamp = TapMachine<VetOperatingTableLamp>(new Vector3(-1, 1.5f, 1));
        lamp.operatingTableLampArm1 = Node("Arm1");
        lamp.operatingTableLampArm2 = Node("Arm2");
        lamp.operatingTableLamp = Node("Head");
        lamp.operatingTableLampLight = Obj("Light");
        scene.Load().Play();

        MainScene.Tap(lamp.gameObject);
        Engine.Run(1);
        Assert.True(lamp.operatingTableLampLight.activeSelf);
        // On the first tap, arm 1 swings to -70 degrees around z. Turned allows an error of under
        // 1 degree.
        Turned(lamp.operatingTableLampArm1, 0, 0, -70);

        MainScene.Tap(lamp.gameObject);
        Engine.Run(1);
        Assert.False(lamp.operatingTableLampLight.activeSelf);
        // The second tap brings arm 1 back to -20 degrees and turns the light off.
        Turned(lamp.operatingTableLampArm1, 0, 0, -20);
    }

    [Theory]
    [InlineData(CharacterSpecies.Cat, "CatScreen")]
    [InlineData(CharacterSpecies.Dog, "DogScreen")]
    [InlineData(CharacterSpecies.Pig, "PigScreen")]
    public void ScannerShowsAnimalsSpecies(CharacterSpecies species, string screen) {
        // The scanner takes only NonHumanoid characters, so each species here is seated.
        var scanner = Scanner();
        var pet = Pet(species);
        scene.Load().Play();

        Put(pet, scanner);
        // At 1.5 s the scan is running, with particles and sound, but no result screen shows yet.
        Engine.Run(1.5f);
        Assert.True(scanner.vetScannerParticles.isPlaying);
        Heard(S.vetScanner);
        Assert.Empty(Screens(scanner));

        // At 3.5 s exactly one screen is shown, the one named for the species, and both particle
        // systems have stopped.
        Engine.Run(2);
        Assert.Equal(new[] { screen }, Screens(scanner));
        Heard(S.heightAnalyzerFinished);
        Assert.False(scanner.vetScannerParticles.isPlaying || scanner.vetErrorParticles.isPlaying);
    }

    [Fact]
    public void ScannerRefusesHumanWithSparksAndBuzzer() {
        // The scanner takes kids, so the refusal comes from the species, not from the seat.
        var scanner = Scanner(CharacterAge.Kid);
        var kid = Pet(CharacterSpecies.Human, CharacterAge.Kid);
        scene.Load().Play();

        Put(kid, scanner);
        // The scanner's touch collider is locked for the whole run. It is disabled right after the
        // kid is put down.
        var touch = scanner.touchColliderLogicLocker.targetCollider;
        Assert.False(touch.enabled);
        Engine.Run(1.6f);
        Assert.True(scanner.vetErrorParticles.isPlaying);
        Heard(S.machineError);
        // Altogether 4.6 s pass. No screen has been shown, the sparks have stopped and the
        // collider is unlocked again.
        Engine.Run(3);
        Assert.Empty(Screens(scanner));
        Assert.True(!scanner.vetErrorParticles.isPlaying && touch.enabled);
    }

    [Fact]
    public void KibblePouredInEmptyBowlFeedsWaitingAnimal() {
        // The first feeding place, its bowl and the place's locker are wired to each other in both
        // directions.
        var place = Seat<VetPlateCharacterReceiver>();
        var bowl = place.vetPlateKibbleReceiver = MainScene.Receiver<VetPlateKibbleReceiver>("Bowl", Room, new Vector3(0, .5f, 1), Vector3.one * .5f);
        bowl.vetPlateCharacterReceiver = place;
        bowl.kibbleView = Node("Kibble");
        place.touchColliderLogicLocker = Locker(place);
        // The bag's view is a child named View, which the test later expects to tilt while
        // pouring.
        var bag = MainScene.Prop("Bag", Props, new Vector3(-2, .5f, 0), typeof(KibbleDispenser)).GetComponent<KibbleDispenser>();
        bag.vetFoodView = MainScene.Node("Bag", bag.transform.Find("View")).transform;
        bag.kibblesParticles = Obj("KibbleParticles");
        // The kibble particles start inactive, so activeSelf later shows that pouring began.
        bag.kibblesParticles.SetActive(false);
        var dog = Pet(CharacterSpecies.Dog);
        // A second seat is moved to (-3, .5, 1) through its parent, so the two seats don't
        // overlap. Its bowl sits at (-1.5, .5, 1), between the bag and the first bowl.
        var place2 = Seat<VetPlateCharacterReceiver>();
        place2.transform.parent.localPosition = new Vector3(-3, .5f, 1);
        var bowl2 = place2.vetPlateKibbleReceiver = MainScene.Receiver<VetPlateKibbleReceiver>("Bowl2", Room, new Vector3(-1.5f, .5f, 1), Vector3.one * .5f);
        bowl2.vetPlateCharacterReceiver = place2;
        bowl2.kibbleView = Node("Kibble2");
        place2.touchColliderLogicLocker = Locker(place2);
        var cat = Pet(CharacterSpecies.Cat);
        scene.Load().Play();

        // Dropping the bag on a bowl that is still full plays no refill sound.
        Put(bag, bowl);
        Assert.DoesNotContain(S.bowlRefill, Engine.playedClips); // the bowl starts full
        Put(cat, place2); // the cat empties the second bowl
        // The dog is seated at the first bowl and starts eating right away, with AnimalEat set and
        // the touch collider locked.
        Put(dog, place);
        var touch = place.touchColliderLogicLocker.targetCollider;
        Assert.True(dog.interactable.view.GetComponent<Animator>().GetBool("AnimalEat"));
        Assert.False(touch.enabled);
        // After 2 s the eating sound is heard and the collider is free again. After 1.5 s more the
        // kibble view has shrunk to zero, meaning the bowl is empty.
        Engine.Run(2);
        Heard(S.bowlEat);
        Assert.True(touch.enabled);
        Engine.Run(1.5f);
        Assert.Equal(Vector3.zero, bowl.kibbleView.localScale);

        // Holding the bag over the empty bowl tilts its view 45 degrees, shows particles and plays
        // the refill sound.
        var hold = MainScene.Grab(bag.GetComponent<Interactable>().touchDetector, MainScene.Over(bowl.transform.position));
        Turned(bag.vetFoodView, 0, 0, -45);
        Assert.True(bag.kibblesParticles.activeSelf);
        Heard(S.bowlRefill);
        MainScene.Hold(hold, MainScene.Over(bowl2.transform.position), 3); // over the other empty bowl while pouring
        // 1.7 s after the bag is lifted, the first bowl is full again (scale one), even though the
        // bag then moved on over the second bowl.
        MainScene.Lift(hold);
        Engine.Run(1.7f);
        Assert.Equal(Vector3.one, bowl.kibbleView.localScale);
        Assert.False(touch.enabled); // the dog eats again
        // Pouring over the second bowl then fills it as well.
        Put(bag, bowl2);
        Engine.Run(1.5f);
        Assert.Equal(Vector3.one, bowl2.kibbleView.localScale);
    }

    // ---------- Kitchen

    [Theory]
    [InlineData(InteractableType.JamStrawberry, "Strawberry")]
    [InlineData(InteractableType.Fruit, "Plain")]
    public void OnlyJamDraggedOverBreadSpreadsOnIt(InteractableType type, string view) {
        // Desk puts the bread receiver at (1.5, 1, 1) with a unit-size collider.
        var bread = Desk<BreadSliceReceiver>();
        bread.breadView = Obj("Plain");
        bread.breadApricotView = Obj("Apricot");
        bread.breadStrawberryView = Obj("Strawberry");
        var jar = Food("Jar", type);
        scene.Load().Play();

        MainScene.DragOver(jar.touchDetector, bread.transform.position);
        // Views lists the names of the active slice views, so exactly one view must be showing.
        Assert.Equal(new[] { view }, Views(bread));
        Assert.Equal(view != "Plain", scene.effects.successParticles.isPlaying);
        // The slime sound plays exactly once for jam and never for plain fruit.
        Assert.Equal(view != "Plain" ? 1 : 0, Engine.playedClips.Count(c => c == S.slime));

        // Turning the slice off and on again resets it to the plain view.
        bread.gameObject.SetActive(false);
        bread.gameObject.SetActive(true);
        Assert.Equal(new[] { "Plain" }, Views(bread));
        MainScene.DragOver(jar.touchDetector, bread.transform.position);
        Assert.Equal(new[] { view }, Views(bread)); // the plain slice takes the same jam again
    }

    [Theory]
    [InlineData(InteractableType.Fruit, false)]
    [InlineData(InteractableType.JamApricot, true)]
    public void OnlyFruitDroppedOnPlatterIsConsumed(InteractableType type, bool kept) {
        var platter = Desk<FruitPlatterReactionReceiver>();
        var food = Food("Food", type);
        scene.Load().Play();

        // The food is dropped onto the platter. Fruit is consumed: it turns inactive and smoke
        // plays. Jam is kept and no smoke plays.
        MainScene.DragOver(food.touchDetector, platter.transform.position);
        Assert.Equal(kept, food.gameObject.activeSelf);
        Assert.Equal(kept, !scene.effects.smokeParticles.isPlaying);
    }

    [Fact]
    public void FoodInOvenBakesBehindClosedDoor() {
        // The oven is a storage receiver with a one-slot Plate destination. The heater uses the
        // same slot, so it can turn whatever the storage holds.
        var oven = Desk<ReceiverStorage>();
        oven.destinationMedium = Slots(oven.transform, "Plate", 1);
        var heater = oven.gameObject.AddComponent<HeaterStorageReceiver>();
        heater.destination = oven.destinationMedium;
        heater.heaterDoor = Node("Door");
        // The door starts open, at -90 degrees around y.
        heater.heaterDoor.localRotation = Quaternion.Euler(0, -90, 0);
        heater.heaterDoorTouch = MainScene.Box(heater.heaterDoor.gameObject, Vector3.one);
        // storageColliders points to the oven's parent object.
        heater.storageColliders = oven.transform.parent.gameObject;
        heater.steamParticles = MainScene.Add<ParticleSystem>(Room, "Steam");
        var pie = Food("Pie", InteractableType.None);
        scene.Load().Play();

        MainScene.DragOver(pie.touchDetector, oven.transform.position);
        // One second after the pie goes in, the door is closed (identity rotation) and the oven
        // sound plays.
        Engine.Run(1);
        Turned(heater.heaterDoor, 0, 0, 0);
        Heard(S.ovenWorking);
        // The plate slot has turned more than 90 degrees away from its rest rotation.
        Assert.True(Quaternion.Angle(heater.destination.localRotation, Quaternion.identity) > 90);
        var touch = pie.touchDetector.GetComponent<Collider>();
        // While the pie bakes, neither the door nor the pie can be touched.
        Assert.False(heater.heaterDoorTouch.enabled || touch.enabled);

        // After 4 s more (5 s in all) steam plays and the end sound is heard. The door is back at
        // -90 degrees and both colliders are enabled again.
        Engine.Run(4);
        Assert.True(heater.steamParticles.isPlaying);
        Heard(S.ovenEnded);
        Turned(heater.heaterDoor, 0, -90, 0);
        Assert.True(heater.heaterDoorTouch.enabled && touch.enabled);
    }

    [Fact]
    public void EmptyTrayReturnedGoesOnTheStack() {
        // Tray also builds the pool, with two hidden stack views.
        var tray = Tray(out var pool);
        var views = pool.GetComponent<TrayPoolView>().trayViews;
        var counter = Desk<TrayReceiver>();
        // The tray's dish slot sits at a local offset of (-.15, .1, 0), which puts it near the
        // counter at (1.5, 1, 1).
        Tray(out _).transform.localPosition = new Vector3(1.65f, .9f, 1.3f); // its free dish slot is under the finger too
        scene.Load().Play();

        MainScene.DragOver(tray.touchDetector, counter.transform.position);
        // The returned tray is neither active nor stored, and it now lives under the pool.
        Assert.False(tray.gameObject.activeSelf || tray.storable.isStored);
        Assert.Equal(pool.transform, tray.transform.parent);
        // The first stack view appears above .5 and drops to 0 within .3 s. The second view stays
        // hidden, because only one tray came back.
        Assert.True(views[0].activeSelf && views[0].transform.localPosition.y > .5f);
        Engine.Run(.3f);
        Assert.Equal(0, views[0].transform.localPosition.y, 3);
        Assert.False(views[1].activeSelf);
    }

    [Fact]
    public void FoodRidesOnTopOfTrayThatIsNotReturnedWhileFull() {
        var tray = Tray(out _).GetComponent<RestaurantTray>();
        var pie = Food("Pie", InteractableType.None);
        var counter = Desk<TrayReceiver>();
        scene.Load().Play();

        // The pie is dropped into the tray's dish slot.
        MainScene.DragOver(pie.touchDetector, tray.dishStorage.transform.position);
        var hold = MainScene.Grab(tray.interactable.touchDetector, MainScene.Over(counter.transform.position));
        // While the tray is carried, the pie's view moves to layer 31. The slot colliders and the
        // pie's touch detector are off.
        Assert.Equal(31, pie.view.layer);
        Assert.False(tray.dishStorage.storageCollider.enabled || tray.drinkStorage.storageCollider.enabled || pie.touchDetector.activeSelf);
        MainScene.Lift(hold);
        Engine.Step();

        // After the drop and one step, the tray is still active and may not be disposed, because
        // it isn't empty.
        Assert.True(tray.gameObject.activeSelf && !tray.interactable.disposable.isAllowedToDispose);
        // Layer 0 and the re-enabled colliders show that carrying has ended.
        Assert.Equal(0, pie.view.layer);
        Assert.True(tray.dishStorage.storageCollider.enabled && pie.touchDetector.activeSelf);
        // The tray ends more than one unit from (-1, .5, 0), where Food spawned it.
        Assert.True(Vector3.Distance(tray.transform.position, new Vector3(-1, .5f, 0)) > 1);
        // The pie has stayed parented under the tray.
        Assert.True(pie.transform.IsChildOf(tray.transform));
    }

    // ---------- Bank and shop

    [Fact]
    public void AtmGivesOneBillAtATimeUntilEmpty() {
        var atm = Atm(2);
        // Passing true also finds the bills while they are inactive.
        var bills = atm.billGroup.GetComponentsInChildren<Interactable>(true);
        scene.Load().Play();

        MainScene.Tap(atm.gameObject);
        Engine.Run(1);
        // The first tap pushes out bills[1], the last of the two, to the local position (0, -.26,
        // -.26).
        Assert.Equal(new Vector3(0, -.26f, -.26f), bills[1].transform.localPosition);
        Heard(S.atmOnTap);
        Assert.True(scene.effects.tapParticles.isPlaying);
        // A tap while a bill is still out does not bring out bills[0].
        MainScene.Tap(atm.gameObject);
        Assert.False(bills[0].gameObject.activeSelf);

        MainScene.DragOver(bills[1].touchDetector, new Vector3(-1, .5f, 0));
        Engine.Run(1); // the tap cooldown
        MainScene.Tap(atm.gameObject);
        Engine.Run(1);
        // Once bills[1] has been taken, a new tap brings out bills[0] and the empty view stays
        // hidden. Taking bills[0] away then shows the empty view.
        Assert.False(atm.emptyATMView.activeSelf);
        MainScene.DragOver(bills[0].touchDetector, new Vector3(0, .5f, 0));
        Assert.True(atm.emptyATMView.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BillDroppedOnRegisterPaysAndReturnsToAtm(bool drawerOpen) {
        var atm = Atm(1);
        var bill = atm.billGroup.GetComponentInChildren<Interactable>(true);
        var register = Register(out var till);
        // The clerk is tied to the counter seat by setting characterCaptor directly, not by
        // dragging.
        till.counterCaptor = MainScene.Seat("Counter", Room, new Vector3(0, .5f, 2), CharacterState.Seated, CharacterAge.Adult);
        var clerk = Pet(CharacterSpecies.Human, CharacterAge.Adult);
        clerk.characterCaptor = till.counterCaptor;
        scene.Load().Play();
        // In the drawerOpen case the register is tapped first, so its drawer is open when the
        // payment arrives.
        if (drawerOpen) MainScene.Tap(register.gameObject);

        MainScene.Tap(atm.gameObject);
        Engine.Run(1);
        // The bill dropped on the till shows success, goes back inactive under the ATM's bill
        // group and clears the empty view.
        MainScene.DragOver(bill.touchDetector, till.transform.position);
        Assert.True(scene.effects.successParticles.isPlaying);
        Heard(S.OnSuccess);
        Assert.True(!bill.gameObject.activeSelf && bill.transform.parent == atm.billGroup && !atm.emptyATMView.activeSelf);
        // The register body stretches wider than 1 on x, and the clerk's ThankYou flag is set.
        Assert.True(register.cashRegister.localScale.x > 1);
        Assert.True(clerk.interactable.view.GetComponent<Animator>().GetBool("ThankYou"));
        Engine.Run(.5f);
        // Half a second later the drawer is at -.05 on z if it had been open, and at 0 otherwise.
        // The close sound plays only in the open case.
        Assert.Equal(drawerOpen ? -.05f : 0, register.cashRegisterDrawer.localPosition.z, 3);
        Assert.Equal(drawerOpen, Engine.playedClips.Contains(S.closeCashRegister));
    }

    [Fact]
    public void TappingRegisterOpensAndClosesDrawer() {
        var register = Register(out _);
        scene.Load().Play();

        MainScene.Tap(register.gameObject);
        // Right after a tap, the body is squashed below 1 on y and tap particles play.
        Assert.True(register.cashRegister.localScale.y < 1);
        Assert.True(scene.effects.tapParticles.isPlaying);
        Engine.Run(1);
        // After 1 s the drawer has slid out to .5 on z.
        Assert.Equal(.5f, register.cashRegisterDrawer.localPosition.z, 3);
        Heard(S.openCashRegister);

        MainScene.Tap(register.gameObject);
        Engine.Run(1);
        // A second tap slides the drawer back to 0 and plays the close sound.
        Assert.Equal(0, register.cashRegisterDrawer.localPosition.z, 3);
        Heard(S.closeCashRegister);
    }

    [Fact]
    public void DispenserGivesOneTicketAtATime() {
        var dispenser = Dispenser(2);
        var tickets = dispenser.ticketGroup.GetComponentsInChildren<Interactable>(true);
        scene.Load().Play();

        MainScene.Tap(dispenser.gameObject);
        Engine.Run(1);
        // The dispenser pushes out the last ticket first, to the same local position the ATM uses
        // for a bill.
        Assert.Equal(new Vector3(0, -.26f, -.26f), tickets[1].transform.localPosition);
        Heard(S.ticketDispenserOnTap);
        // A tap while a ticket is out brings out nothing more.
        MainScene.Tap(dispenser.gameObject);
        Assert.False(tickets[0].gameObject.activeSelf);
    }

    [Fact]
    public void UsedTicketGoesBackIntoDispenser() {
        var dispenser = Dispenser(1);
        var ticket = dispenser.ticketGroup.GetComponentInChildren<Interactable>(true);
        var bin = Desk<TrashBin>();
        scene.Load().Play();

        MainScene.Tap(dispenser.gameObject);
        Engine.Run(1);
        // Taking the ticket away switches the dispenser screen off.
        MainScene.DragOver(ticket.touchDetector, new Vector3(-1, .5f, 0));
        Assert.False(dispenser.screenOn.activeSelf);
        Assert.True(dispenser.screenOff.activeSelf);

        // Dropping the used ticket in the bin returns it inactive to the dispenser's group and
        // switches the screen on. The next tap brings it out again.
        MainScene.DragOver(ticket.touchDetector, bin.transform.position);
        Assert.Equal(dispenser.ticketGroup, ticket.transform.parent);
        Assert.False(ticket.gameObject.activeSelf);
        Assert.True(dispenser.screenOn.activeSelf);
        MainScene.Tap(dispenser.gameObject);
        Assert.True(ticket.gameObject.activeSelf);
    }

    [Fact]
    public void TicketMonitorsAdvanceTogetherAndWrap() {
        // numTicket is static and shared, so it is reset to start both monitors from a known
        // value.
        TicketMonitor.numTicket = 0;
        // Each monitor has three Number slots, and each is linked to the other.
        var a = Monitor(new Vector3(-1, 2, 1));
        var b = Monitor(new Vector3(1, 2, 1));
        a.otherMonitor = b;
        b.otherMonitor = a;
        scene.Load().Play();

        // A tap on either monitor shows slot 1 on both.
        MainScene.Tap(b.gameObject);
        Assert.True(a.screenGroup.GetChild(1).gameObject.activeSelf && b.screenGroup.GetChild(1).gameObject.activeSelf);
        Engine.Run(1);
        // Two more taps, each after Engine.Run(1), step from slot 1 to 2 to 0 and so wrap around
        // on both monitors.
        MainScene.Tap(a.gameObject);
        Engine.Run(1);
        MainScene.Tap(a.gameObject);
        Assert.True(a.screenGroup.GetChild(0).gameObject.activeSelf && b.screenGroup.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ToyOnCounterIsGiftWrappedAndTapUnwrapsIt() {
        // The counter has two pooled gifts.
        var counter = GiftCounter(2);
        var toy = Toy("Toy");
        scene.Load().Play();

        MainScene.DragOver(toy.touchDetector, counter.transform.position);
        // After wrapping, the toy is hidden inside a ToyStoreGift.
        var gift = toy.GetComponentInParent<ToyStoreGift>();
        Assert.False(toy.gameObject.activeSelf);
        Assert.True(gift.isInCounter && counter.confettiParticles.isPlaying && counter.gifts.activeSelf);
        Heard(S.wrapGift);
        // The gift's view has not yet reached scale one when this check runs.
        Assert.NotEqual(Vector3.one, gift.GetComponent<Interactable>().view.transform.localScale);

        Engine.Run(1);
        // Tapping the gift frees the toy into the lobby's interactables group with confetti and a
        // smoke burst. The gift goes back to the pool and the counter is free again.
        MainScene.Tap(gift.GetComponent<Interactable>().touchDetector);
        Assert.True(toy.gameObject.activeSelf);
        Assert.Equal(scene.lobby.interactablesGroup, toy.transform.parent);
        Assert.True(scene.effects.confettiParticles.isPlaying);
        Heard(S.smokeBurst);
        Assert.Equal(counter.giftsPool.transform, gift.transform.parent);
        Assert.False(counter.isGiftOnCounter);
    }

    [Fact]
    public void CounterTakesNextToyOnlyOnceGiftIsCarriedOff() {
        var counter = GiftCounter(2);
        var toy = Toy("Toy");
        var ball = Toy("Ball");
        scene.Load().Play();

        // While a gift sits on the counter, a second toy is refused and stays active.
        Put(toy, counter);
        Put(ball, counter);
        Assert.True(ball.gameObject.activeSelf);
        // With one of the two gifts taken, the pile view is hidden.
        Assert.False(counter.gifts.activeSelf); // the pile is nearly empty

        // The wrapped gift is carried off to (-1, .5, 0). After that the ball is accepted and
        // wrapped.
        MainScene.DragOver(toy.GetComponentInParent<ToyStoreGift>().GetComponent<Interactable>().touchDetector, new Vector3(-1, .5f, 0));
        Put(ball, counter);
        Assert.False(ball.gameObject.activeSelf);
        Assert.NotNull(ball.GetComponentInParent<ToyStoreGift>());
    }

    [Fact]
    public void PooledGiftsHideAtCounterAndTakenGiftFloats() {
        var counter = GiftCounter(2);
        var gifts = counter.giftsPool.interactablesInPoolOnStart;
        var toy = Toy("Toy");
        scene.Load().Play();

        // Before any use, every pooled gift is inactive and parented under the pool.
        Assert.All(gifts, g => Assert.False(g.gameObject.activeSelf || g.transform.parent != counter.giftsPool.transform));
        // The second gift's view shows at a 20 degree turn around y.
        Turned(gifts[1].view.transform, 0, 20, 0);

        MainScene.DragOver(toy.touchDetector, counter.transform.position);
        Assert.True(gifts[0].gameObject.activeSelf);
        // The gift taken from the pool is active and floats, because gravity is off.
        Assert.False(gifts[0].interactableRigidbody.useGravity);
    }

    // ---------- Helpers

    /// <summary> A receiver T on the desk at (1.5, 1, 1). </summary>
    T Desk<T>() where T : Component => MainScene.Receiver<T>(typeof(T).Name, Room, new Vector3(1.5f, 1, 1), Vector3.one);
    /// <summary>
    /// When no position is given, the node sits at Room's origin.
    /// </summary>
    Transform Node(string name, Vector3 at = default) => MainScene.Node(name, Room, at).transform;
    GameObject Obj(string name) => MainScene.Node(name, Room);

    /// <summary>
    /// Every seat stands at (1.5, .5, 1), and T is added to the seat's own object. Without ages,
    /// the seat takes only NonHumanoid characters.
    /// </summary>
    T Seat<T>(params CharacterAge[] ages) where T : Component =>
        MainScene.Seat(typeof(T).Name, Room, new Vector3(1.5f, .5f, 1), CharacterState.Seated,
            ages.Length > 0 ? ages : new[] { CharacterAge.NonHumanoid }).gameObject.AddComponent<T>();

    /// <summary>
    /// Characters spawn under Props at (-1, 0, 0), already placed in the lobby.
    /// </summary>
    CharacterProperty Pet(CharacterSpecies species, CharacterAge age = CharacterAge.NonHumanoid) {
        var pet = MainScene.Character(species.ToString(), Props, new Vector3(-1, 0, 0), age, species: species);
        pet.characterLocation = scene.lobby;
        return pet;
    }

    /// <summary>
    /// Passing true also searches inactive children. The locker is added to the seat's captor touch
    /// detector and locks that same object's collider.
    /// </summary>
    static LogicLockerCollider Locker(Component seat) {
        var locker = seat.GetComponentInChildren<CharacterCaptorTouchDetector>(true).gameObject.AddComponent<LogicLockerCollider>();
        locker.targetCollider = locker.GetComponent<Collider>();
        return locker;
    }

    /// <summary>
    /// Food spawns at (-1, .5, 0) and can be disposed and stored. Tests that drag it are checked
    /// against this point.
    /// </summary>
    Interactable Food(string name, InteractableType type) {
        var food = MainScene.Prop(name, Props, new Vector3(-1, .5f, 0), typeof(DisposableProperty), typeof(StorableProperty));
        food.interactableType = type;
        return food;
    }

    /// <summary> An empty tray with a dish and a drink slot; disposed, it goes to a pool shown as a stack of 2. </summary>
    Interactable Tray(out InteractablesPool pool) {
        // The pool sits at (2, 1, 1). Its two stack views start hidden, so each one that shows
        // counts a returned tray.
        pool = Node("TrayPool", new Vector3(2, 1, 1)).gameObject.AddComponent<InteractablesPool>();
        foreach (var view in pool.gameObject.AddComponent<TrayPoolView>().trayViews = new[] { Obj("Tray0"), Obj("Tray1") }) view.SetActive(false);
        var tray = Food("Tray", InteractableType.RestaurantTray);
        // When the tray is disposed, it goes back into this pool.
        tray.gameObject.AddComponent<AddToPoolOnDisposeEvent>().pool = pool;
        var t = tray.gameObject.AddComponent<RestaurantTray>();
        // Each slot is a small storage receiver on the tray with room for one item. It points back
        // to the tray, and its BoxCollider is the one the tray switches off while carried.
        RestaurantTrayStorage Slot(string name, float x) {
            var storage = MainScene.Receiver<ReceiverStorage>(name, tray.transform, new Vector3(x, .1f, 0), Vector3.one * .3f);
            storage.destinationMedium = Slots(storage.transform, name, 1);
            var slot = storage.gameObject.AddComponent<RestaurantTrayStorage>();
            slot.restaurantTray = t;
            slot.storageCollider = storage.GetComponent<BoxCollider>();
            return slot;
        }
        // The dish slot sits on the left and the drink slot on the right, .15 from the centre each
        // way.
        t.dishStorage = Slot("Dish", -.15f);
        t.drinkStorage = Slot("Drink", .15f);
        return tray;
    }

    T TapMachine<T>(Vector3 at) where T : Component {
        // The machine gets a .5 box collider and a TapReaction before T is added.
        var machine = Node(typeof(T).Name, at).gameObject;
        MainScene.Box(machine, Vector3.one * .5f);
        machine.AddComponent<TapReaction>();
        return machine.AddComponent<T>();
    }

    /// <summary>
    /// Builds count disposable props named after T plus their index, all at the group's origin.
    /// </summary>
    static T[] Stack<T>(Transform group, int count, InteractableType type) where T : Component =>
        Enumerable.Range(0, count).Select(i => {
            var item = MainScene.Prop(typeof(T).Name + i, group, default, typeof(DisposableProperty), typeof(T));
            item.interactableType = type;
            return item.GetComponent<T>();
        }).ToArray();

    /// <summary>
    /// The ATM stands at (-1.5, 1, 1), and each bill is linked back to it.
    /// </summary>
    ATM Atm(int bills) {
        var atm = TapMachine<ATM>(new Vector3(-1.5f, 1, 1));
        atm.billGroup = MainScene.Node("Bills", atm.transform).transform;
        atm.emptyATMView = MainScene.Node("Empty", atm.transform);
        foreach (var bill in Stack<ATM_Money>(atm.billGroup, bills, InteractableType.ATMMoney)) bill.atm = atm;
        return atm;
    }

    /// <summary>
    /// The dispenser stands at the ATM's position. Its screens live in Room, not under the
    /// dispenser.
    /// </summary>
    TicketDispenser Dispenser(int tickets) {
        var dispenser = TapMachine<TicketDispenser>(new Vector3(-1.5f, 1, 1));
        dispenser.ticketGroup = MainScene.Node("Tickets", dispenser.transform).transform;
        dispenser.screenOn = Obj("ScreenOn");
        dispenser.screenOff = Obj("ScreenOff");
        foreach (var ticket in Stack<Ticket>(dispenser.ticketGroup, tickets, InteractableType.None)) ticket.ticketDispenser = dispenser;
        return dispenser;
    }

    TicketMonitor Monitor(Vector3 at) {
        var monitor = TapMachine<TicketMonitor>(at);
        // Three number slots let the monitors wrap after the third.
        monitor.screenGroup = Slots(monitor.transform, "Number", 3);
        return monitor;
    }

    /// <summary>
    /// Toys can be stored and worn, and they spawn where Food does.
    /// </summary>
    Interactable Toy(string name) => MainScene.Prop(name, Props, new Vector3(-1, .5f, 0), typeof(StorableProperty), typeof(WearableProperty));

    ToyStoreGiftCounterReceiver GiftCounter(int gifts) {
        var counter = Desk<ToyStoreGiftCounterReceiver>();
        // The pool is a child of the counter, which GiftsCounterPool needs so the gifts hide at
        // the counter.
        counter.giftsPool = MainScene.Add<InteractablesPool>(counter.transform, "Gifts");
        counter.giftsPool.gameObject.AddComponent<GiftsCounterPool>();
        counter.confettiParticles = MainScene.Add<ParticleSystem>(Room, "Confetti");
        counter.gifts = Obj("Pile");
        // Each gift spawns at (i, .5, 2). It is linked to the counter, the pool and the pile, and
        // has a Content node that holds the wrapped toy.
        counter.giftsPool.interactablesInPoolOnStart = Enumerable.Range(0, gifts).Select(i => {
            var gift = MainScene.Prop("Gift" + i, Props, new Vector3(i, .5f, 2), typeof(ToyStoreGift));
            gift.interactableType = InteractableType.ToyStoreGift;
            var g = gift.GetComponent<ToyStoreGift>();
            g.counterReceiver = counter;
            g.giftsPool = counter.giftsPool;
            g.gifts = counter.gifts;
            g.giftContent = MainScene.Node("Content", gift.transform).transform;
            return gift;
        }).ToArray();
        return counter;
    }

    CashRegisterTap Register(out CashRegisterMoneyReceiver till) {
        // The drawer is a child of the body, so the body's squash and stretch scale the drawer
        // too.
        var register = Node("Register", new Vector3(1.5f, .5f, 2)).gameObject;
        MainScene.Box(register, Vector3.one * .5f);
        var tap = register.AddComponent<CashRegisterTap>();
        tap.cashRegister = MainScene.Node("Body", register.transform).transform;
        tap.cashRegisterDrawer = MainScene.Node("Drawer", tap.cashRegister).transform;
        // The till is the desk receiver at (1.5, 1, 1), where bills are dropped.
        till = Desk<CashRegisterMoneyReceiver>();
        till.cashRegisterTap = tap;
        return tap;
    }

    VetScanner Scanner(params CharacterAge[] ages) {
        // With no ages passed, the scanner takes only NonHumanoid characters.
        var s = Seat<VetScanner>(ages);
        s.touchColliderLogicLocker = Locker(s);
        s.dogScreen = Obj("DogScreen"); s.catScreen = Obj("CatScreen"); s.pigScreen = Obj("PigScreen");
        s.vetScannerArm1 = Node("Arm1"); s.vetScannerArm2 = Node("Arm2"); s.vetScanner = Node("Head");
        s.vetScannerParticles = MainScene.Add<ParticleSystem>(Room, "Scan");
        s.vetErrorParticles = MainScene.Add<ParticleSystem>(Room, "Sparks");
        return s;
    }

    /// <summary>
    /// Returns the names of the active views in argument order, so the tests can compare whole
    /// arrays.
    /// </summary>
    static string[] Shown(params GameObject[] views) => views.Where(g => g.activeSelf).Select(g => g.name).ToArray();
    static string[] Screens(VetScanner s) => Shown(s.catScreen, s.dogScreen, s.pigScreen);
    static string[] Views(BreadSliceReceiver b) => Shown(b.breadView, b.breadApricotView, b.breadStrawberryView);

    static SceneSound S => SceneSound.instance;
    /// <summary>
    /// Checks only that the clip played at least once, not how often or in what order.
    /// </summary>
    static void Heard(AudioClip clip) => Assert.Contains(clip, Engine.playedClips);
    /// <summary>
    /// Passes when the local rotation is within 1 degree of the given Euler angles, and reports the
    /// transform's name on failure.
    /// </summary>
    static void Turned(Transform t, float x, float y, float z) => Assert.True(Quaternion.Angle(t.localRotation, Quaternion.Euler(x, y, z)) < 1, t.name);


    /// <summary>
    /// Drags c's touch detector onto the position of at.
    /// </summary>
    static void Put(Component c, Component at) => MainScene.DragOver(c.GetComponent<Interactable>().touchDetector, at.transform.position);
    /// <summary>
    /// Drags the seated character's captor touch detector off to (-1.5, .5, 0).
    /// </summary>
    static void TakeOff(Component seat) => MainScene.DragOver(seat.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject, new Vector3(-1.5f, .5f, 0));
}
