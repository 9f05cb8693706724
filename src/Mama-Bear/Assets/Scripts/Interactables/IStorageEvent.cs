/// <summary>
/// Storage-side callbacks when an Interactable is stored or released.
/// </summary>
public interface IStorageEvent {
    void OnStoredInteractable(Interactable interactable, bool isStart);
    void OnReleasedInteractable(Interactable interactable);
}
