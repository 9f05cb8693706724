/// <summary>
/// Notified when an Interactable is dragged onto or off a storage.
/// </summary>
public interface IStorageDragEvent {
    void OnInteractableDragOverStorage(Interactable interactable);
    void OnInteractableDragExitStorage(Interactable interactable);
}
