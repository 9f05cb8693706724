/// <summary>
/// Has one member, Default, which is zero and so any unset field's value.
/// </summary>
public enum DisposableType {
    Default
}
