/*
 * Checks tap feedback on lobby props: a bounce, two-state toggles, cycling through variants,
 * one-shot effects, and gadgets such as sliding doors, a cleaning robot, clocks, a lens arm, a
 * hologram, a sink, TVs and a blind. Thing builds each prop as a node with a box collider that
 * carries the component under test. Play loads into Playing and then clears the recorded clips and
 * tap particles, so the asserts only see what the taps cause. TapAndWait checks that a tap was
 * accepted and then moves time forward, letting animations finish before positions, rotations and
 * scales are compared.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TapPropTests : GameTest {
    [Fact]
    public void TapBouncesPropWithSoundAndSparkleOncePerCooldown() {
        var bounce = Thing<FeedbackActionBounce>("Lamp");
        bounce.target = bounce.transform;
        Play();

        MainScene.Tap(bounce.gameObject);
        Assert.NotEqual(Vector3.one, bounce.transform.localScale);
        Assert.True(scene.effects.tapParticles.isPlaying);
        // The second tap comes inside the cooldown. After 0.5 s the scale is back to one and only
        // one OnTapSound has played; 0.5 s later a third tap plays again, for two clips in all.
        MainScene.Tap(bounce.gameObject);
        Engine.Run(.5f);
        Assert.Equal(Vector3.one, bounce.transform.localScale);
        Assert.Equal(new[] { scene.sound.OnTapSound }, Engine.playedClips);
        Engine.Run(.5f);
        MainScene.Tap(bounce.gameObject);
        Assert.Equal(2, Engine.playedClips.Count);
    }

    [Fact]
    public void TapTogglesEachTwoStateActionAndASecondTapTogglesItBack() {
        var move = Thing<FeedbackActionMoveTransform>("Cabinet");
        var g = move.gameObject;
        var door = Child(move, "Door").transform;
        move.target = door;
        move.positionOnEnabled = Vector3.right;
        var rotate = g.AddComponent<FeedbackActionRotateTransform>();
        rotate.target = door;
        rotate.rotationOnEnabled = new Vector3(0, 90, 0);
        var scale = g.AddComponent<FeedbackActionScaleTransform>();
        scale.target = door;
        scale.scaleOnEnabled = Vector3.one * 2;
        var light = Child(move, "Light");
        g.AddComponent<FeedbackActionToggleGameObject>().target = light;
        var screen = Child(move, "Screen");
        var delayed = g.AddComponent<FeedbackActionToggleGameObjectWithDelay>();
        delayed.target = screen;
        // Both delays are 0.5 s, shorter than the 1 s waited after each tap.
        delayed.delayToEnable = delayed.delayToDisable = .5f;
        var shelf = MainScene.Box(Child(move, "Shelf"), Vector3.one);
        g.AddComponent<FeedbackActionToggleColliders>().target = shelf.gameObject;
        var resize = g.AddComponent<FeedbackActionResizeCollider>();
        resize.target = g.GetComponent<BoxCollider>();
        // The size is the same in both states, so only the center changes: Vector3.up when on,
        // zero when off.
        resize.sizeActive = resize.sizeInactive = Vector3.one;
        resize.centerActive = Vector3.up;
        var shower = MainScene.Add<ParticleSystem>(move.transform, "Shower");
        g.AddComponent<FeedbackActionToggleParticles>().particles = shower;
        var hum = g.AddComponent<FeedbackActionToggleAudioClip>();
        hum.activeClip = MainScene.Clip("Hum");
        hum.playInLoop = true;
        var locker = MainScene.Box(Child(move, "Drawer"), Vector3.one).gameObject.AddComponent<LogicLockerCollider>();
        locker.targetCollider = locker.GetComponent<Collider>();
        g.AddComponent<FeedbackActionToggleLogicLocker>().logicLockerCollider = locker;
        Play();

        // Two passes: the first tap turns every action on, the second turns them all off. Just
        // after each tap the delayed screen still shows its old state; after 1 s it matches.
        foreach (bool on in new[] { true, false }) {
            MainScene.Tap(g);
            Assert.Equal(!on, screen.activeSelf);
            Engine.Run(1);
            Assert.Equal(on ? Vector3.right : Vector3.zero, door.localPosition);
            Assert.True(Near(Quaternion.Euler(0, on ? 90 : 0, 0), door.localRotation));
            Assert.Equal(Vector3.one * (on ? 2 : 1), door.localScale);
            Assert.True(light.activeSelf == on && screen.activeSelf == on && shelf.enabled == on && shower.isPlaying == on);
            Assert.Equal(on ? Vector3.up : Vector3.zero, resize.target.center);
            Assert.Equal(on, Playing(hum.activeClip));
            Assert.Equal(!on, locker.targetCollider.enabled);
        }
        // Sorted by name, Hum once and OnDrag twice, so each tap adds one OnDrag, while the
        // looping hum starts only on the first tap.
        Assert.Equal(new[] { hum.activeClip, scene.sound.OnDrag, scene.sound.OnDrag }, Engine.playedClips.OrderBy(c => c.name));
    }

    [Fact]
    public void TapCyclesVariantsAndSounds() {
        var pictures = Thing<FeedbackActionSwitchGameObject>("Pictures");
        pictures.targets = new[] { Child(pictures, "A"), Child(pictures, "B"), Child(pictures, "C") };
        var sounds = pictures.gameObject.AddComponent<FeedbackActionPlayClip>();
        sounds.clips = new[] { MainScene.Clip("Ding"), MainScene.Clip("Dong") };
        // With a 0.5 s delay inside each 1 s wait, the clips alternate Ding, Dong, Ding over the
        // three taps.
        sounds.delay = .5f;
        Play();

        Assert.Equal("A", Shown(pictures.targets));
        // A is shown first, and the taps cycle on to B, to C and back to A.
        foreach (var shown in new[] { "B", "C", "A" }) {
            MainScene.Tap(pictures.gameObject);
            Assert.Equal(shown, Shown(pictures.targets));
            Engine.Run(1);
        }
        Assert.Equal(new[] { sounds.clips[0], sounds.clips[1], sounds.clips[0] }, Engine.playedClips);
    }

    [Fact]
    public void TapPlaysOneShotWiggleParticlesAndRadioTune() {
        var wiggle = Thing<FeedbackActionRotateLoop>("Radio");
        wiggle.target = Child(wiggle, "View").transform;
        wiggle.finalRotation = new Vector3(0, 0, 20);
        wiggle.duration = .2f;
        wiggle.loops = 2;
        var sparkle = wiggle.gameObject.AddComponent<FeedbackActionPlayParticles>();
        sparkle.particles = MainScene.Add<ParticleSystem>(wiggle.transform, "Sparkle");
        var radio = wiggle.gameObject.AddComponent<FeedbackActionRadio>();
        radio.musicalNotesParticles = MainScene.Add<ParticleSystem>(wiggle.transform, "Notes");
        radio.shortMusicClip = MainScene.Clip("Tune", 9);
        Play();

        TapAndWait(wiggle, .1f);
        // After 0.1 s the view's z rotation is between 1 and 20 degrees, and both particle systems
        // and the tune have started.
        Assert.InRange(wiggle.target.localEulerAngles.z, 1, 20);
        Assert.True(sparkle.particles.isPlaying && radio.musicalNotesParticles.isPlaying);
        Assert.Equal(new[] { radio.shortMusicClip }, Engine.playedClips);
        Engine.Run(.5f);
        // By 0.6 s after the tap the wiggle is back at rest, and by 9.1 s the notes particles have
        // stopped.
        Assert.True(Near(Quaternion.identity, wiggle.target.localRotation));
        Engine.Run(8.5f);
        Assert.False(radio.musicalNotesParticles.isPlaying);
    }

    [Fact]
    public void SlidingDoorsFreeACompartmentOnlyWhenBothArePushedOver() {
        var cabinet = MainScene.Add<SlidingDoorController>(room, "Cabinet");
        cabinet.onDoorSlidedClip = MainScene.Clip("Slide");
        // Each door gets a move action between its start position and one unit to the right.
        SlidingDoorTapReaction Door(string name) {
            var door = Thing<SlidingDoorTapReaction>(name);
            door.slidingDoorController = cabinet;
            door.tapDetector = door.GetComponent<Collider>();
            var move = door.gameObject.AddComponent<FeedbackActionMoveTransform>();
            move.target = door.transform;
            move.positionOnDisabled = door.transform.localPosition;
            move.positionOnEnabled = door.transform.localPosition + Vector3.right;
            return door;
        }
        var left = cabinet.leftDoor = Door("LeftDoor");
        var right = cabinet.rightDoor = Door("RightDoor");
        var leftShelf = MainScene.Box(Child(cabinet, "LeftShelf"), Vector3.one);
        var rightShelf = MainScene.Box(Child(cabinet, "RightShelf"), Vector3.one);
        cabinet.leftStorages = new[] { leftShelf.gameObject };
        cabinet.rightStorages = new[] { rightShelf.gameObject };
        Play();

        // Both compartments start closed.
        Assert.False(leftShelf.enabled || rightShelf.enabled);
        TapAndWait(left);
        // Thing places the door at (0, 1, 0), so one unit right gives (1, 1, 0); with only the
        // left door moved, its shelf stays closed.
        Assert.Equal(new Vector3(1, 1, 0), left.transform.localPosition);
        Assert.False(leftShelf.enabled);
        // With both doors pushed over, the left shelf opens, the right stays closed, and the right
        // door refuses taps, so Tap returns false.
        TapAndWait(right);
        Assert.True(leftShelf.enabled);
        Assert.False(rightShelf.enabled || MainScene.Tap(right.gameObject));
        // Pushing the left door back closes the left shelf and lets the right door take taps
        // again.
        TapAndWait(left);
        Assert.False(leftShelf.enabled);
        Assert.True(MainScene.Tap(right.gameObject));
        // Four slide clips, one for each accepted tap: left, right, left, right; the refused tap
        // adds none.
        Assert.Equal(4, Engine.playedClips.Count(c => c == cabinet.onDoorSlidedClip));
    }

    [Fact]
    public void CleaningRobotWandersTurnsAtBoundariesAndTapsStopAndRestartIt() {
        var robot = Thing<CleaningRobot>("CleaningRobot");
        robot.Robot = Child(robot, "Body").transform;
        robot.Neon = Child(robot, "Neon").transform;
        robot.Destination = Child(robot, "Destination").transform;
        robot.Front = MainScene.Node("Front", robot.Destination, Vector3.forward).transform;
        robot.dustParticles = MainScene.Add<ParticleSystem>(robot.transform, "Dust");
        robot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Play();

        Assert.True(robot.dustParticles.isPlaying);
        // Keeps the first heading and start point so that the robot's progress toward the wall can
        // be measured.
        var (heading, from) = (robot.Destination.forward, robot.transform.position);
        // A trigger box tagged Boundary, placed 0.8 units straight ahead.
        var wall = MainScene.Box(MainScene.Node("Wall", room), Vector3.one * .6f);
        (wall.isTrigger, wall.tag, wall.transform.position) = (true, "Boundary", from + heading * .8f);
        Engine.Run(1.5f);
        // After 1.5 s the robot must not have gone more than 0.2 along its first heading, so it
        // turned at the wall and did not pass through.
        Assert.True(Vector3.Dot(heading, robot.transform.position - from) < .2f);

        // The first tap stops the robot and its dust; a second tap, 1.5 s later, starts both again
        // and the robot moves.
        TapAndWait(robot);
        Assert.False(robot.dustParticles.isPlaying);
        from = robot.transform.position;
        TapAndWait(robot, 1.5f);
        Assert.True(robot.dustParticles.isPlaying);
        Assert.NotEqual(from, robot.transform.position);
        var s = scene.sound;
        Assert.Equal(new[] { s.OnTapSound, s.cleaningRobotOff, s.OnTapSound, s.cleaningRobotOn }, Engine.playedClips);
    }

    [Fact]
    public void TappedClockBouncesAndSweepsToTheNextOfThreeTimesThenTicks() {
        var clock = Thing<ClockFeedbackAction>("Clock");
        clock.clock = Child(clock, "Face").transform;
        clock.hourHand = Child(clock, "Hour").transform;
        clock.minuteHand = Child(clock, "Minute").transform;
        Play();

        MainScene.Tap(clock.gameObject);
        Assert.NotEqual(Vector3.one, clock.clock.localScale);
        Assert.True(scene.effects.tapParticles.isPlaying);
        Engine.Run(2.5f);
        // After the first tap the hour hand is at 270 degrees and the minute hand between 325 and
        // 335.
        Assert.Equal(270, clock.hourHand.localEulerAngles.z, .1f);
        float minute = clock.minuteHand.localEulerAngles.z;
        Assert.InRange(minute, 325, 335);
        Engine.Run(1);
        // One second later the minute hand is 6 degrees lower, so it ticks at minus 6 degrees a
        // second.
        Assert.Equal(minute - 6, clock.minuteHand.localEulerAngles.z, 1f);
        // Two more taps sweep the hour hand to 30 and then to 70, three clockClip plays in all.
        foreach (float hour in new[] { 30, 70 }) {
            TapAndWait(clock, 2.5f);
            Assert.Equal(hour, clock.hourHand.localEulerAngles.z, .1f);
        }
        Assert.Equal(Enumerable.Repeat(scene.sound.clockClip, 3), Engine.playedClips);
    }

    [Fact]
    public void DoorClockHandsFollowTheRealTime() {
        var clock = MainScene.Add<DoorClock>(room, "DoorClock");
        clock.hourHand = Child(clock, "Hour").transform;
        clock.minuteHand = Child(clock, "Minute").transform;
        Play();

        var now = DateTime.Now;
        // The minute hand follows the seconds and the hour hand follows the minutes, each at minus
        // 6 degrees per unit, within 12 degrees, which is two units.
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 0, -6 * now.Second), clock.minuteHand.localRotation), 0, 12);
        Assert.InRange(Quaternion.Angle(Quaternion.Euler(0, 0, -6 * now.Minute), clock.hourHand.localRotation), 0, 12);
    }

    [Fact]
    public void LensArmUnfoldsAndFoldsWithServoSounds() {
        var lens = Thing<DoctorsOfficeLens>("Lens");
        lens.lensArm1 = Child(lens, "Arm1").transform;
        lens.lensArm2 = Child(lens, "Arm2").transform;
        lens.lensArm3 = Child(lens, "Arm3").transform;
        lens.lensLens = Child(lens, "Glass").transform;
        Play();

        // The first tap unfolds the arm to the listed angles with officeArmOn; the second folds it
        // with officeArmOff.
        TapAndWait(lens, 1.5f);
        Assert.True(Near(Quaternion.Euler(0, -65, 0), lens.lensArm1.localRotation) && Near(Quaternion.Euler(-35, 0, 0), lens.lensArm2.localRotation));
        Assert.True(Near(Quaternion.Euler(-40, 0, 0), lens.lensArm3.localRotation) && Near(Quaternion.Euler(0, 120, 0), lens.lensLens.localRotation));
        TapAndWait(lens, 1.5f);
        Assert.True(Near(Quaternion.Euler(0, 25, 0), lens.lensArm1.localRotation) && Near(Quaternion.Euler(-160, 0, 0), lens.lensArm2.localRotation));
        Assert.Equal(new[] { scene.sound.officeArmOn, scene.sound.officeArmOff }, Engine.playedClips);
    }

    [Fact]
    public void HologramRetractsAndReappears() {
        var lab = Thing<LabHolo>("HoloTable");
        var holo = lab.holo = Child(lab, "Holo").transform;
        Play();

        // Retracted means scale 0.7 and y -1.2; a second tap brings back scale 1 and y 0.
        TapAndWait(lab);
        Assert.Equal(Vector3.one * .7f, holo.localScale);
        Assert.Equal(-1.2f, holo.localPosition.y, 3);
        TapAndWait(lab);
        Assert.Equal(Vector3.one, holo.localScale);
        Assert.Equal(0, holo.localPosition.y, 3);
    }

    [Fact]
    public void SinkRunsLoopingWaterUntilTappedAgain() {
        // The sink takes taps itself, so Thing adds no TapReaction, and FillClips supplies its
        // clips.
        var sink = MainScene.FillClips(Thing<HotelRoomSink>("Sink", false));
        sink.waterParticles = MainScene.Add<ParticleSystem>(sink.transform, "Water");
        Play();

        // Two taps in a row with no time between them still leave the water running after 2 s,
        // with exactly one runningWaterClip and one faucetClip recorded.
        MainScene.Tap(sink.gameObject);
        MainScene.Tap(sink.gameObject);
        Engine.Run(2);
        Assert.True(sink.waterParticles.isPlaying && Playing(sink.runningWaterClip));
        Assert.Equal(new[] { sink.runningWaterClip, sink.faucetClip }, Engine.playedClips);
        // A later tap stops the water particles and the running clip, and faucetClip is the last
        // one heard.
        MainScene.Tap(sink.gameObject);
        Assert.False(sink.waterParticles.isPlaying || Playing(sink.runningWaterClip));
        Assert.Equal(sink.faucetClip, Engine.playedClips.Last());
    }

    [Fact]
    public void TvTapShowsTheNextChannelAndSharedContentRunsWhileWatched() {
        var channels = MainScene.Add<TVChannelsManager>(room, "Channels");
        // Shared channel content that every TV can show, with News for channel 0 and Cartoons for
        // channel 1.
        channels.tvChannelsGroup = new[] { Child(channels, "News"), Child(channels, "Cartoons") };
        ToggleTVChannel Tv(string name) {
            var tv = Thing<ToggleTVChannel>(name, false);
            tv.clipOnTap = MainScene.Clip("Click");
            // Each TV has two screens whose TVChannel numChannel is 0 and 1.
            tv.tvChannels = new[] { 0, 1 }.Select(i => Child(tv, "Screen" + i)).ToArray();
            for (int i = 0; i < 2; i++) tv.tvChannels[i].AddComponent<TVChannel>().numChannel = i;
            return tv;
        }
        var tv1 = Tv("TV1");
        var tv2 = Tv("TV2");
        Play();

        Assert.Equal("News", Shown(channels.tvChannelsGroup));
        // Switching tv1 to channel 1 turns Cartoons on while News stays on, because tv2 still
        // shows channel 0.
        MainScene.Tap(tv1.gameObject);
        Assert.Equal("Screen1", Shown(tv1.tvChannels));
        Assert.Equal("News Cartoons", Shown(channels.tvChannelsGroup));
        Assert.True(scene.effects.tapParticles.isPlaying);
        // With both TVs on channel 1, only Cartoons is left.
        MainScene.Tap(tv2.gameObject);
        Assert.Equal("Cartoons", Shown(channels.tvChannelsGroup));
        // The first of these two taps comes with no engine time since tv1's last tap and is
        // ignored. The one after 1 s moves tv1 from Screen1 back to Screen0, matching the three
        // recorded clicks.
        MainScene.Tap(tv1.gameObject);
        Engine.Run(1);
        MainScene.Tap(tv1.gameObject);
        Assert.Equal("Screen0", Shown(tv1.tvChannels));
        Assert.Equal("News Cartoons", Shown(channels.tvChannelsGroup));
        Assert.Equal(new[] { tv1.clipOnTap, tv2.clipOnTap, tv1.clipOnTap }, Engine.playedClips);
    }

    [Fact]
    public void BlindRollsDownAndBackUp() {
        var blind = Thing<ToggleBlindOnTap>("Blind");
        blind.blindScreenView = Child(blind, "Screen").transform;
        blind.blindBarView = Child(blind, "Bar").transform;
        Play();

        // Rolled down means screen scale y 20 and bar y -2.5; rolled up means 1 and -0.34.
        TapAndWait(blind);
        Assert.Equal(20, blind.blindScreenView.localScale.y, 3);
        Assert.Equal(-2.5f, blind.blindBarView.localPosition.y, 3);
        TapAndWait(blind);
        Assert.Equal(1, blind.blindScreenView.localScale.y, 3);
        Assert.Equal(-.34f, blind.blindBarView.localPosition.y, 3);
    }

    // ---------- Helpers

    Transform room => scene.lobby.transform;

    /// <summary> A tap prop in the lobby: its touch detector (layer 8) carrying T, with a TapReaction unless T takes taps itself. </summary>
    T Thing<T>(string name, bool tapReaction = true) where T : Component {
        var g = MainScene.Node(name, room, new Vector3(0, 1, 0), 8);
        MainScene.Box(g, Vector3.one * .5f);
        // Props that take taps themselves, such as the sink and the TVs, pass false so that no
        // TapReaction is added.
        if (tapReaction) g.AddComponent<TapReaction>();
        return g.AddComponent<T>();
    }

    /// <summary> Plays into the lobby, then forgets what was heard and shown on the way. </summary>
    void Play() {
        scene.Load().Play();
        Engine.playedClips.Clear();
        scene.effects.tapParticles.Stop();
    }

    static void TapAndWait(Component c, float seconds = 1) {
        // Fails the test if the tap was refused, unlike a plain MainScene.Tap whose result is
        // ignored.
        Assert.True(MainScene.Tap(c.gameObject));
        Engine.Run(seconds);
    }

    static GameObject Child(Component c, string name) => MainScene.Node(name, c.transform);
    /// <summary>
    /// Names of the active objects in array order, joined by single spaces.
    /// </summary>
    static string Shown(GameObject[] all) => string.Join(" ", all.Where(g => g.activeSelf).Select(g => g.name));
    /// <summary>
    /// Rotations count as equal within half a degree.
    /// </summary>
    static bool Near(Quaternion a, Quaternion b) => Quaternion.Angle(a, b) < .5f;
}
