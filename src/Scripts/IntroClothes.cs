/*
 * Holds the objects of one intro outfit; SetVisible activates or deactivates them all at once,
 * showing them by default.
 */
using UnityEngine;

public class IntroClothes : MonoBehaviour
{
    public string name;
    public GameObject[] clothesObjects;
    public bool isManClothes;
    public bool isWomanClothes;

    public void SetVisible(bool isVisible = true)
    {
        for (var i = 0; i < clothesObjects.Length; i++)
        {
            clothesObjects[i].SetActive(isVisible);
        }
    }
}
