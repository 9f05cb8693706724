/*
 * Checks how ReceiverStorage takes in, places and gives back StorableProperty props. Storages are
 * built with a Slots group for each size (destinationSmall, destinationMedium). The tests read
 * which slot transform a prop is parented to, its isStored flag and the clips recorded in
 * Engine.playedClips. Props are dropped with MainScene.DragOver onto the storage's position, or
 * stored before Load through interactablesStoredOnStart.
 */
using UnityEngine;
using Xunit;

public class StorageTests : GameTest {
    [Fact]
    public void PropDroppedOnStorageLandsInFreeSlotOfItsSize() {
        var shelf = MainScene.Receiver<ReceiverStorage>("Shelf", scene.lobby.transform, new Vector3(1.5f, 1, 1), Vector3.one);
        shelf.destinationSmall = Slots(shelf.transform, "Small", 2);
        shelf.destinationMedium = Slots(shelf.transform, "Medium", 1);
        shelf.onStoredInteractableClip = MainScene.Clip("Stored");
        var book = MainScene.Prop("Book", Props, new Vector3(-1, .5f, 0), typeof(StorableProperty));
        book.GetComponent<StorableProperty>().size = StorableSize.Small;
        scene.Load().Play();

        // Of the two small slots, the book must land in the first, GetChild(0), and the shelf's
        // stored clip must play.
        MainScene.DragOver(book.touchDetector, shelf.transform.position);

        Assert.True(book.storable.isStored);
        Assert.Equal(shelf.destinationSmall.GetChild(0), book.transform.parent);
        Assert.Contains(shelf.onStoredInteractableClip, Engine.playedClips);
    }

    /// <summary>
    /// Each row gives the prop's size, type and exclusive flag, the storage's type, whether the
    /// storage's only small slot is already taken, and whether the drop is accepted. Only the
    /// exclusive LabBeaker dropped on a LabBeaker storage is accepted.
    /// </summary>
    [Theory]
    [InlineData(StorableSize.Large, StorableType.Null, false, StorableType.Null, false, false)]          // no slot of its size
    [InlineData(StorableSize.Small, StorableType.NewBorn, false, StorableType.LabBeaker, false, false)]  // a storage for another type
    [InlineData(StorableSize.Small, StorableType.LabBeaker, true, StorableType.Null, false, false)]      // exclusive to storages of its type
    [InlineData(StorableSize.Small, StorableType.LabBeaker, true, StorableType.LabBeaker, false, true)]
    [InlineData(StorableSize.Small, StorableType.Null, false, StorableType.Null, true, false)]           // its only slot is taken
    [InlineData(StorableSize.Medium, StorableType.Null, false, StorableType.Null, true, false)]          // the storage holds another size
    public void StorageTakesOnlyWhatFits(StorableSize size, StorableType type, bool exclusive, StorableType storageType, bool filled, bool accepted) {
        // One small slot, then a medium slot added next.
        var shelf = Shelf(1);
        shelf.destinationMedium = Slots(shelf.transform, "Medium", 1);
        shelf.storageType = storageType;
        // When filled is set, the Old book takes the only small slot at start.
        if (filled) shelf.interactablesStoredOnStart = new[] { Book("Old", StorableSize.Small) };
        var book = Book("Book", size);
        book.storableType = type;
        book.exclusive = exclusive;
        scene.Load().Play();

        MainScene.DragOver(book.interactable.touchDetector, shelf.transform.position);

        Assert.Equal(accepted, book.isStored);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void StoredPropIsTakenOutByDraggingItOrTheStorage(bool byStorage) {
        var shelf = Shelf();
        shelf.destinationMedium = Slots(shelf.transform, "Medium", 1); // searched after the empty Small group
        var sound = shelf.gameObject.AddComponent<PlaySoundOnStorageEvent>();
        sound.onReleasedClip = MainScene.Clip("Released");
        if (byStorage) {
            // For the byStorage case the storage gets a touch detector on its own child, so
            // dragging the storage itself takes out what it holds.
            shelf.touchDetector = MainScene.Box(MainScene.Node("Touch", shelf.transform, default, 8), Vector3.one);
            shelf.touchDetector.gameObject.AddComponent<StorageTouchDetector>();
        }
        var book = Book("Book", StorableSize.Medium);
        var views = book.gameObject.AddComponent<SwitchViewOnStorableEvent>();
        views.viewOnStored = MainScene.Node("Stored", book.transform.Find("View"));
        views.viewOnReleased = MainScene.Node("Released", book.transform.Find("View"));
        // The book starts stored in the only medium slot, so its stored view is active from the
        // first frame.
        shelf.interactablesStoredOnStart = new[] { book };
        scene.Load().Play();
        Assert.True(views.viewOnStored.activeSelf);

        var target = new Vector3(-1, 1, 0);
        // After the drag the book must be a child of the lobby, within 5 screen pixels of (-1, 1,
        // 0), with a non-kinematic rigidbody, the release clip played and the released view shown.
        MainScene.DragOver(byStorage ? shelf.touchDetector.gameObject : book.interactable.touchDetector, target);

        Assert.False(book.isStored);
        Assert.Equal(scene.lobby.transform, book.transform.parent);
        Assert.True((MainScene.ScreenPoint(book.transform.position) - MainScene.ScreenPoint(target)).magnitude < 5);
        Assert.False(book.interactable.interactableRigidbody.isKinematic);
        Assert.Contains(sound.onReleasedClip, Engine.playedClips);
        Assert.True(views.viewOnReleased.activeSelf && !views.viewOnStored.activeSelf);
    }

    [Fact]
    public void StorageFillsItselfSilentlyAtStartAndWhenEnabled() {
        var shelf = Shelf();
        var sound = shelf.gameObject.AddComponent<PlaySoundOnStorageEvent>();
        sound.onStoredClip = MainScene.Clip("Stored");
        var first = Book("First", StorableSize.Small);
        shelf.interactablesStoredOnStart = new[] { first };
        var refill = MainScene.Add<StoreChildrenOnEnable>(scene.lobby.transform, "Refill");
        refill.storage = shelf;
        // Refill starts inactive, so storing its children waits until it is turned on.
        refill.gameObject.SetActive(false);
        var second = Book("Second", StorableSize.Small);
        second.gameObject.AddComponent<DisposableProperty>();
        // Disposing the second book parks it under refill.
        second.gameObject.AddComponent<SetParentOnDisposeEvent>().parent = refill.transform;
        scene.Load().Play();
        Assert.True(first.isStored);

        second.GetComponent<DisposableProperty>().Dispose();
        Assert.Equal(refill.transform, second.transform.parent);
        // Turning refill on stores its child. The book goes to small slot 1, because slot 0
        // already holds first, and onStoredClip is never heard.
        refill.gameObject.SetActive(true);

        Assert.True(second.isStored && second.gameObject.activeSelf);
        Assert.Equal(shelf.destinationSmall.GetChild(1), second.transform.parent);
        Assert.DoesNotContain(sound.onStoredClip, Engine.playedClips);
    }

    ReceiverStorage Shelf(int smallSlots = 2) {
        var shelf = MainScene.Receiver<ReceiverStorage>("Shelf", scene.lobby.transform, new Vector3(1.5f, 1, 1), Vector3.one);
        // Two small slots unless the caller asks for another count.
        shelf.destinationSmall = Slots(shelf.transform, "Small", smallSlots);
        return shelf;
    }

    StorableProperty Book(string name, StorableSize size) {
        var book = MainScene.Prop(name, Props, new Vector3(-1, .5f, 0), typeof(StorableProperty));
        book.GetComponent<StorableProperty>().size = size;
        // Returns the StorableProperty and not the Interactable; tests reach the interactable
        // through its interactable field.
        return book.GetComponent<StorableProperty>();
    }
}
