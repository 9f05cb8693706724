using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary> Each test gets the main scene, freshly built and not yet loaded, and an unpaid store; it fails if
/// the game threw while it ran. </summary>
public abstract class GameTest : IDisposable {
    protected readonly MainScene scene;

    protected GameTest() {
        // Resets the engine before the scene is built, so nothing from a previous test leaks in.
        Engine.Reset();
        AppStore.Reset();
        scene = new MainScene();
    }

    public void Dispose() {
        // Copied first, because Reset runs before the assertion, so even a failing test leaves the
        // engine reset.
        var errors = Engine.exceptions.ToList();
        Engine.Reset();
        Assert.Empty(errors);
    }

    /// <summary> The lobby, the room the game opens in, and its group of loose props. </summary>
    protected Transform Room => scene.lobby.transform;
    /// <summary>
    /// The lobby's child named "Interactables".
    /// </summary>
    protected Transform Props => Room.Find("Interactables");

    /// <summary>
    /// Makes count slot nodes named name + i, 0.3 apart on x; a count of 3 gives x = 0, 0.3 and
    /// 0.6.
    /// </summary>
    protected static Transform Slots(Transform parent, string name, int count) {
        var group = MainScene.Node(name, parent).transform;
        for (int i = 0; i < count; i++) MainScene.Node(name + i, group, new Vector3(i * .3f, 0, 0));
        return group;
    }

    /// <summary>
    /// True if any AudioSource on the game manager is playing this clip.
    /// </summary>
    protected bool Playing(AudioClip clip) => scene.gameManager.GetComponents<AudioSource>().Any(s => s.clip == clip && s.isPlaying);

    /// <summary> The parental gate's answer button that shows the right product, or one that shows a wrong one. </summary>
    protected GameObject GateAnswer(bool right) => scene.parentalGate.answerButtons
        .First(b => b.GetComponent<UnityEngine.UI.Text>().text == scene.parentalGate.rightAnswer.ToString() == right).gameObject;

    /// <summary>
    /// Gives the locker a new 1-unit box collider as its target.
    /// </summary>
    protected static LogicLockerCollider Locker(GameObject g) {
        var locker = g.AddComponent<LogicLockerCollider>();
        locker.targetCollider = MainScene.Box(g, Vector3.one);
        return locker;
    }
}
