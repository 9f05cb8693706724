/// <summary>
/// Body parts for touches and receivers. The default value is Undefined, which is distinct from
/// None.
/// </summary>
public enum CharacterBodyPart {
    Undefined,
    None,
    Head,
    Face,
    LeftArm,
    RightArm,
    BodyTop,
    BodyBottom,
    WholeBody
}
