/*
 * Tags a bottle with the drink type it carries, set in the inspector.
 */
using DG.Tweening;
using UnityEngine;

public class VendingMachineBottleInteractable : MonoBehaviour
{
	public DrinkType drinkType;
}
