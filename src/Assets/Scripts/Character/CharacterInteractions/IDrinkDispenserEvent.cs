/// <summary>
/// Callbacks for the start and the end of a drink dispenser's pour.
/// </summary>
public interface IDrinkDispenserEvent {
    void OnDispenseStarted();
    void OnDispenseEnded();
}
