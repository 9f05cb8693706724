// The start: Unity's part of launching the game. It loads the main scene with a lobby holding a shelf, a toy, a
// lamp and a character on a chair, plays from the title through the introduction, touches a few things, and
// prints what the game did.
using System;
using UnityEngine;

public static class Program {
    public static void Main() {
        var scene = new MainScene();
        // The room's "Interactables" group, made by Location, holds the toy and the kid. The
        // shelf, the lamp and the chair hang straight under the room.
        var room = scene.lobby.transform;
        var props = room.Find("Interactables");

        // The shelf is a receiver on layer 13 with a 1-unit box. Its only storage spot is the
        // single "Slot" under "Slots".
        var shelf = MainScene.Receiver<ReceiverStorage>("Shelf", room, new Vector3(1.5f, 1, 1), Vector3.one);
        shelf.destinationMedium = MainScene.Node("Slots", shelf.transform).transform;
        MainScene.Node("Slot", shelf.destinationMedium);
        shelf.onStoredInteractableClip = MainScene.Clip("ShelfStored");
        var toy = MainScene.Prop("Toy", props, new Vector3(-1, .5f, 0), typeof(StorableProperty));

        var lamp = MainScene.Node("Lamp", room, new Vector3(-2, 1, 1));
        MainScene.Box(lamp, Vector3.one * .5f);
        lamp.AddComponent<TapReaction>();
        lamp.AddComponent<FeedbackActionBounce>().target = lamp.transform;

        // The chair has one spot, for a kid in the Seated state. The kid is given it as its captor
        // before Load, so the first report names the chair's holder, "Chair".
        var chair = MainScene.Seat("Chair", room, new Vector3(0, .5f, 1), CharacterState.Seated, CharacterAge.Kid);
        var kid = MainScene.Character("Kid", props, new Vector3(0, 0, 2), CharacterAge.Kid);
        kid.characterLocation = scene.lobby;
        kid.characterCaptor = chair;

        // heard counts the played clips already printed, so each Report first lists only the clips
        // played since the previous report, then its time-stamped line.
        int heard = 0;
        void Report(string what) {
            for (; heard < Engine.playedClips.Count; heard++) Console.WriteLine($"         plays {Engine.playedClips[heard].name}");
            Console.WriteLine($"{Time.time,5:F2}s  {what}");
        }

        scene.Load();
        // The handler is subscribed only after Load has run the first frame, so the state set then
        // is printed by the next line rather than by the event.
        GameManager.instance.gameStateChanged += () => Report("game state: " + GameManager.instance.gameState);
        Report("game state: " + GameManager.instance.gameState + ", the kid sits on " + (kid.characterCaptor ? kid.characterCaptor.transform.parent.name : "nothing"));
        // Play waits 2.5 s, taps Play and runs introductionDuration + .5 s (6.5 s with the default
        // 6). The Intro and Playing changes arrive through the handler.
        scene.Play();
        Report("the lobby is " + (scene.lobby.gameObject.activeInHierarchy ? "shown" : "hidden") + ", touch is " + (scene.game.touchRaycaster.enabled ? "on" : "off"));

        MainScene.Tap(lamp);
        Report("tapped the lamp: its scale is " + lamp.transform.localScale);
        // The finger ends 6% of the screen height below the shelf's screen point, which is where a
        // held prop sits over the shelf.
        MainScene.DragOver(toy.touchDetector, shelf.transform.position);
        Report("dragged the toy to the shelf: it is " + (toy.storable.isStored ? "stored in " + toy.transform.parent.name : "on the floor at " + toy.transform.position));
        // The chair's touch detector is dragged off toward a floor point. The extra second lets
        // the kid settle before its state and position are read.
        MainScene.DragOver(chair.GetComponentInChildren<CharacterCaptorTouchDetector>().gameObject, new Vector3(-1.5f, .5f, 0));
        Engine.Run(1);
        Report("dragged the kid off the chair: it is " + (kid.characterCaptor ? "still seated" : kid.stateController.characterState + ", resting at " + kid.transform.position));
        // The number of exceptions the engine recorded during the whole run.
        Report(Engine.exceptions.Count + " errors");
    }
}
