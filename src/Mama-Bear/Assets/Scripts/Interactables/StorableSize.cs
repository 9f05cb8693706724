/// <summary>
/// Storable size classes; Null, value zero, is an unset field's default.
/// </summary>
public enum StorableSize {
    Null,
    Book,
    Small,
    Medium,
    Large,
    ExtraLarge,
    Costume
}
