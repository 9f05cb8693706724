/*
 * At each touch start, sets the drink amount of this object's drinkable property to 100.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RefillDrinkOnTouch : TouchEvent {

    DrinkableProperty drinkableProperty;

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        drinkableProperty.UpdateDrinkAmount(100f);
        return false;
    }

    private void Start()
    {
        // Looked up on this object in Start.
        drinkableProperty = GetComponent<DrinkableProperty>();
    }
}
