/*
 * Plays an assigned clip through the game's sound kit when a sibling drinkable runs out; refills
 * are ignored.
 */
using UnityEngine;
using CalviLioKit;

public class PlayClipOnDrinkDepleted : MonoBehaviour, IDrinkPropertyEvent
{
    public AudioClip drinkDepletedClip;


    void IDrinkPropertyEvent.OnDrinkRefill()
    {
        
    }

    void IDrinkPropertyEvent.OnDrinkDepleted()
    {
        GameManager.instance.soundKit.PlayClip(drinkDepletedClip);
    }
}
