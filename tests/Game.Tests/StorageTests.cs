using UnityEngine;
using Xunit;

public class StorageTests : GameTest {
    [Fact]
    public void PropDroppedOnStorageLandsInFreeSlotOfItsSize() {
        var shelf = MainScene.Receiver<ReceiverStorage>("Shelf", scene.lobby.transform, new Vector3(1.5f, 1, 1), Vector3.one);
        shelf.destinationSmall = Slots(shelf.transform, "Small", 2);
        shelf.destinationMedium = Slots(shelf.transform, "Medium", 1);
        shelf.onStoredInteractableClip = MainScene.Clip("Stored");
        var book = MainScene.Prop("Book", scene.lobby.transform.Find("Interactables"), new Vector3(-1, .5f, 0), typeof(StorableProperty));
        book.GetComponent<StorableProperty>().size = StorableSize.Small;
        scene.Load().Play();

        MainScene.DragOver(book.touchDetector, shelf.transform.position);

        Assert.True(book.storable.isStored);
        Assert.Equal(shelf.destinationSmall.GetChild(0), book.transform.parent);
        Assert.Contains(shelf.onStoredInteractableClip, Engine.playedClips);
    }
}
