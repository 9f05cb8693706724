/// <summary>
/// Species. Human is an alias of Default (0), so an unset species means Human.
/// </summary>
public enum CharacterSpecies {
    Default,
    Human = Default,
    Android,
    Cat,
    Dog,
    Pig
}
