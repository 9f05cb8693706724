/// <summary>
/// Declares two parameterless callbacks, OnDisposeStart and OnDisposeEnd, that an implementing type
/// must provide.
/// </summary>
public interface IDisposableEvent {
    void OnDisposeStart();
    void OnDisposeEnd();
}
