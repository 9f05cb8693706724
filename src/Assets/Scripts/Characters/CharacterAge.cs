/// <summary>
/// Character ages. Undefined is 0, so an unset age reads as Undefined.
/// </summary>
public enum CharacterAge {
    Undefined,
    Baby,
    Kid,
    Teen,
    Adult,
    NonHumanoid
}
