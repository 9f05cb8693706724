/*
 * Maps drink types to content objects on a drinkable container. CheckContent tells dispensers
 * whether a type is supported, and SetContent shows only the objects of the poured type.
 */
using UnityEngine;


public class DrinkablePropertyContent : MonoBehaviour
{
    public DrinkContent[] drinkContents;


    public bool CheckContent(DrinkType drinkType)
    {
        // This is a linear search, so an empty array supports no type.
        foreach (DrinkContent drinkContent in drinkContents)
        {
            if(drinkContent.contentType == drinkType)
            {
                return true;
            }
        }

        return false;
    }

    public void SetContent(DrinkType drinkType)
    {
        foreach (DrinkContent drinkContent in drinkContents)
        {
            // Every non-matching entry is hidden, so a type with no entry hides all of them.
            drinkContent.contentObject.SetActive(drinkContent.contentType == drinkType);
        }
    }
}


[System.Serializable]
public class DrinkContent
{
    public GameObject contentObject;
    public DrinkType contentType;
}
