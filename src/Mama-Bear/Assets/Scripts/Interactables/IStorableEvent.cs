/// <summary>
/// Callbacks to a storable when a ReceiverStorage stores or releases it.
/// </summary>
public interface IStorableEvent {
    void OnStored(ReceiverStorage storage);
    void OnReleased(ReceiverStorage storage);
}
