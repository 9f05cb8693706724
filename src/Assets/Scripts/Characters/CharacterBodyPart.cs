public enum CharacterBodyPart {
    None,
    Head,
    Face,
    LeftArm,
    RightArm,
    BodyTop,
    BodyBottom,
    WholeBody,
    Undefined
}
