/*
 * Shows each content object whose type matches the given drink type and hides the rest; with no
 * match, every content object is hidden.
 */
using DG.Tweening;
using UnityEngine;

public class VendingMachineBottleView : MonoBehaviour
{
	public DrinkContent[] drinkContents;

	public void SetView(DrinkType newDrinkType)
	{
		for (int i = 0; i < drinkContents.Length; i++)
		{
			drinkContents[i].contentObject.SetActive(drinkContents[i].contentType == newDrinkType);
		}
	}
}
