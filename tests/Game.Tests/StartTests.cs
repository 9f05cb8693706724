/*
 * Checks the game's start-up flow: the title screen, the switch into Playing, the intro sequence,
 * the background music, the sound kit's channels and the intro pedestrian's random look. A test
 * calls scene.Load() alone to stay on the title, or scene.Load().Play() to go straight into
 * Playing. It then moves time forward with Engine.Run, so each asserted value is the one reached
 * after the run times added up so far. GameManager.instance is read for gameState, soundKit and
 * analyticsKit.
 */
using System.Linq;
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests : GameTest {
    [Fact]
    public void TouchWorksOnlyWhilePlayingAndGoingBackToTitleCancelsDrag() {
        var toy = MainScene.Prop("Toy", Props, new Vector3(-1, .5f, 0));
        // After Load the state is GameTitle and raycasting is off; only Play turns it on and hides
        // the title.
        scene.Load();
        Assert.Equal(GameState.GameTitle, GameManager.instance.gameState);
        Assert.False(scene.game.touchRaycaster.enabled);
        scene.Play();
        Assert.Equal(GameState.Playing, GameManager.instance.gameState);
        Assert.True(scene.game.touchRaycaster.enabled && MainScene.Touchable(toy.touchDetector));
        Assert.False(scene.title.gameObject.activeSelf);

        // Starts a drag by sending beginDrag straight through ExecuteEvents instead of a simulated
        // touch, so the drag is under way when ShowGameTitle runs.
        var drag = new PointerEventData(null) { position = MainScene.ScreenPoint(toy.transform.position) };
        ExecuteEvents.Execute(toy.gameObject, drag, ExecuteEvents.beginDragHandler);
        Assert.True(toy.isDragging);
        // Going back to the title must cancel the drag and make the toy untouchable.
        GameManager.instance.ShowGameTitle();
        Assert.False(toy.isDragging);
        Assert.False(MainScene.Touchable(toy.touchDetector));
        Assert.True(scene.title.gameObject.activeSelf);
    }

    [Fact]
    public void TitleAnimatesInAfterFirstShowThenIdles() {
        scene.Load();
        // At two seconds the heart is still at scale zero and the play button is see-through; by
        // four seconds both are fully in.
        Engine.Run(2);
        Assert.Equal(Vector3.zero, scene.title.heartTransform.localScale);
        Assert.Equal(0, scene.title.buttonPlayImage.color.a);
        Engine.Run(2);
        Assert.Equal(1, scene.title.heartTransform.localScale.x, 1);
        Assert.Equal(Vector3.one, scene.title.storiesTransform.localScale);
        Assert.Equal(1, scene.title.buttonPlayImage.color.a, 3);
        // The y of centralHopsital follows 70 + 6·cos(1.5·Time.time), so it swings between 64 and
        // 76.
        Assert.Equal(70 + 6 * Mathf.Cos(1.5f * Time.time), scene.title.centralHopsital.localPosition.y, 3);
    }

    [Fact]
    public void IntroFliesIntoTheLobbyAndSlidesTheDockIn() {
        var intro = scene.game.GetComponent<Introduction>();
        scene.Load();
        Engine.Run(2.5f);
        MainScene.Tap(scene.playButton.gameObject);
        Assert.Equal(GameState.Intro, GameManager.instance.gameState);
        Assert.True(scene.ui.gameIntroBars.activeSelf);
        Assert.Equal(-.7f, scene.dock.transform.localPosition.y, 3);
        Assert.False(scene.lobby.gameObject.activeSelf);

        // The times add up from the tap. At 4.6 s the lobby is shown and the last clip is
        // closeDoorClip. At 6.2 s the bars are gone and the camera rests at (0, 5, -9.7) tilted 22
        // degrees. At 7.2 s the dock has slid from y -0.7 to 0 and the state is Playing.
        Engine.Run(4.6f);
        Assert.True(scene.lobby.gameObject.activeSelf);
        Assert.Equal(intro.closeDoorClip, Engine.playedClips.Last());
        Assert.Equal(-3.9f, intro.hospitalDoorL.localPosition.x, 3);

        Engine.Run(1.6f);
        Assert.False(scene.ui.gameIntroBars.activeSelf);
        // Compared with == rather than Assert.Null, because a destroyed Unity object only equals
        // null through Unity's overloaded operator.
        Assert.True(intro.introductionGroup == null);
        Assert.Equal(new Vector3(0, 5, -9.7f), scene.camera.transform.localPosition);
        Assert.Equal(22, scene.camera.transform.localEulerAngles.x, 2);
        // Single fails unless TimeSpentInRoom is the only analytics event posted so far.
        Assert.Equal("TimeSpentInRoom", GameManager.instance.analyticsKit.postedEvents.Single().Key);
        Engine.Run(1);
        Assert.Equal(0, scene.dock.transform.localPosition.y, 3);
        Assert.Equal(GameState.Playing, GameManager.instance.gameState);
    }

    [Fact]
    public void MusicPlaylistMovesToTheNextTrackWhenOneEnds() {
        // The playlist is expected to start on B, the second of the three clips. After 3.1 s it is
        // on C, and after 3 more it is on A, wrapping past the end of the array.
        scene.sound.backgroundMusics = new[] { MainScene.Clip("A", 2), MainScene.Clip("B", 2), MainScene.Clip("C", 2) };
        scene.Load();
        Assert.Equal("B", scene.sound.musicSource.clip.name);
        Engine.Run(3.1f);
        Assert.Equal("C", scene.sound.musicSource.clip.name);
        Engine.Run(3);
        Assert.Equal("A", scene.sound.musicSource.clip.name);
        Assert.True(scene.sound.musicSource.isPlaying);
    }

    [Fact]
    public void TappingTheRadioFadesTheMusicIntoTheNextTrack() {
        var radio = MainScene.Node("Radio", scene.lobby.transform, new Vector3(2, 1, 0));
        MainScene.Box(radio, Vector3.one * .5f);
        radio.AddComponent<TapReaction>();
        radio.AddComponent<FeedbackActionChangeMusic>();
        scene.Load().Play();
        var music = scene.sound.musicSource;
        // Music2 is what plays after Play with the scene's own playlist.
        Assert.Equal("Music2", music.clip.name);

        MainScene.Tap(radio);
        // At 0.2 s after the tap the volume is in the middle of a fade, between 0.01 and 0.9. By
        // 0.6 s the next track, Music3, plays at volume 1.
        Engine.Run(.2f);
        Assert.InRange(music.volume, .01f, .9f);
        Engine.Run(.4f);
        Assert.Equal("Music3", music.clip.name);
        Assert.Equal(1, music.volume);
    }

    [Fact] // the sound kit's channels
    public void SoundKitPlaysSfxSideBySideAndOneVoiceAtATime() {
        scene.Load();
        var kit = GameManager.instance.soundKit;
        // Two clips on the default channel get separate AudioSources that play together, and
        // neither of them is the music source.
        AudioSource a = kit.PlayClip(scene.sound.OnDrag), b = kit.PlayClip(scene.sound.OnDrop);
        Assert.NotSame(a, b);
        Assert.True(a.isPlaying && b.isPlaying);
        Assert.NotSame(scene.sound.musicSource, a);
        // On VOICE_CHANNEL a second clip reuses the same source and replaces the first, so only
        // babyPickup is left.
        var voice = kit.PlayClip(scene.sound.kidMalePickup, SoundKitChannel.VOICE_CHANNEL);
        Assert.Same(voice, kit.PlayClip(scene.sound.babyPickup, SoundKitChannel.VOICE_CHANNEL));
        Assert.Equal(scene.sound.babyPickup, voice.clip);
        // A null clip gives back null instead of a source.
        Assert.Null(kit.PlayClip(null));
    }

    [Fact]
    public void IntroPedestrianWearsOneRandomLookAndWalksFromTheOtherPathsEnd() {
        // The walker is made inactive under introductionGroup and only turned on once every group
        // and path is set. Components added to an inactive GameObject do not wake until it is
        // activated.
        var walker = MainScene.Node("Pedestrian", scene.game.GetComponent<Introduction>().introductionGroup.transform);
        walker.SetActive(false);
        var p = walker.AddComponent<PedestrianIntro>();
        // Group makes a parent with count children, and each child gets inner grandchildren named
        // Part0 upward; hair, for example, gets 12 looks of 3 parts.
        Transform Group(string name, int count, int inner) {
            var g = MainScene.Node(name, walker.transform).transform;
            for (int i = 0; i < count; i++) {
                var child = MainScene.Node(name + i, g).transform;
                for (int j = 0; j < inner; j++) MainScene.Node("Part" + j, child);
            }
            return g;
        }
        p.hairGroup = Group("Hair", 12, 3); p.beardGroup = Group("Beard", 2, 3); p.eyesGroup = Group("Eyes", 2, 0);
        p.neckGroup = Group("Neck", 3, 0); p.headGroup = Group("Head", 3, 2);
        p.leftHandsGroup = Group("HandL", 3, 0); p.rightHandsGroup = Group("HandR", 3, 0);
        p.leftLegsGroup = Group("LegL", 3, 0); p.rightLegsGroup = Group("LegR", 3, 0);
        // One IntroClothes for men and one for women, each holding a single object, Suit or Dress.
        foreach (var man in new[] { true, false }) {
            var clothes = walker.AddComponent<IntroClothes>();
            clothes.isManClothes = man; clothes.isWomanClothes = !man;
            clothes.clothesObjects = new[] { MainScene.Node(man ? "Suit" : "Dress", walker.transform) };
        }
        p.pathPedestrian = true;
        p.timeTravel = 100;
        p.goPath = new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 5) };
        // goPath ends at (0, 0, 5) and comePath ends at (4, 0, 0).
        p.comePath = new[] { new Vector3(0, 0, 5), new Vector3(2, 0, 3), new Vector3(4, 0, 0) };
        walker.SetActive(true);
        scene.Load();
        Engine.Run(.1f);

        // Exactly one hair look and exactly one clothes object may be active.
        Assert.Single(p.hairGroup.Cast<Transform>(), h => h.gameObject.activeSelf);
        Assert.Single(walker.GetComponents<IntroClothes>(), c => c.clothesObjects[0].activeSelf);
        var start = walker.transform.position;
        // After 0.1 s the walker must be within 0.1 of one path's last point; the start position
        // is used as the failure message.
        Assert.True(Vector3.Distance(start, p.comePath[2]) < .1f || Vector3.Distance(start, p.goPath[1]) < .1f, start.ToString());
    }
}
