/// <summary>
/// Storable kinds; Null, value zero, is what an unset field holds.
/// </summary>
public enum StorableType {
    Null,
    LabBeaker,
    NewBorn
}
