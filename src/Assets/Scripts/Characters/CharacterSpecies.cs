public enum CharacterSpecies {
    Default,
    Human,
    Android,
    Cat,
    Dog,
    Pig
}
