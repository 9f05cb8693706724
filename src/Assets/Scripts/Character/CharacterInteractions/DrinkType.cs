/// <summary>
/// The drinks a character can be served: water, tea or orange juice.
/// </summary>
public enum DrinkType {
    Water,
    Tea,
    OrangeJuice
}
