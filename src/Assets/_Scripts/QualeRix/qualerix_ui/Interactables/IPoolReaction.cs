/// <summary>
/// Callbacks for an Interactable being added to or removed from a pool.
/// </summary>
public interface IPoolReaction {
    void OnInteractableAddedToPool(Interactable interactable);
    void OnInteractableRemovedFromPool(Interactable interactable);
}
