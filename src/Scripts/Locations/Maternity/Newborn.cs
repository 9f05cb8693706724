/*
 * Holds a baby's three skin-tone views and its Interactable. SetSkinColor hides all three views
 * and shows view 1, 2 or 3 for colour 0, 1 or 2; any other value leaves all of them hidden.
 * interactable is fetched in Awake, so it is null before then.
 */
using CalviLioKit;
using UnityEngine;

public class Newborn : MonoBehaviour
{
    public GameObject newbornView1;
    public GameObject newbornView2;
    public GameObject newbornView3;
    public Interactable interactable { get; private set; }

    public void SetSkinColor(int numSkinColor)
    {
        newbornView1.SetActive(false);
        newbornView2.SetActive(false);
        newbornView3.SetActive(false);

        if(numSkinColor == 0)
        {
            newbornView1.SetActive(true);
        }
        else if(numSkinColor == 1)
        {
            newbornView2.SetActive(true);
        }
        else if(numSkinColor == 2)
        {
            newbornView3.SetActive(true);
        }
    }

    public void ComeBackToBirthMachine()
    {

    }

    void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
