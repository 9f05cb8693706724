/// <summary>
/// Names the kinds of interactable object; None is zero, the value of any unset field.
/// </summary>
public enum InteractableType {
    None,
    OrangeBottle,
    ToiletPaper,
    ToiletPaperRoll,
    BathroomSponge,
    UltrasoundTransducer,
    ATMMoney,
    LabColoredFlasket,
    ToyStoreGift,
    RestaurantTray,
    JamApricot,
    JamStrawberry,
    Fruit
}
