/// <summary>
/// Callbacks for when a drink is refilled and when it runs out.
/// </summary>
public interface IDrinkPropertyEvent {
    void OnDrinkRefill();
    void OnDrinkDepleted();
}
