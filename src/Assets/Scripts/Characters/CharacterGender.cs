/// <summary>
/// Two values; Male is zero, so it is what any unset field holds.
/// </summary>
public enum CharacterGender {
    Male,
    Female
}
