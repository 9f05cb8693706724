/// <summary>
/// Callbacks with the character who puts on, then releases, a wearable.
/// </summary>
public interface IWearableEvents {
    void OnWearing(CharacterProperty character);
    void OnReleaseFromWearing(CharacterProperty character);
}
