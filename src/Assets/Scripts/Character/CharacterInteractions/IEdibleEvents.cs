/// <summary>
/// Callback that receives the character who eats the edible item.
/// </summary>
public interface IEdibleEvents {
    void OnCharacterEatEdible(CharacterProperty character);
}
