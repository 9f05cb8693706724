/*
 * Forwards cradle storage events to birthEngine. Storing an item with a Newborn component reports
 * it as in the cradle. Any release, baby or not, reports the cradle as empty.
 */
using CalviLioKit;
using UnityEngine;

public class BirthEngineBabyReceiver : MonoBehaviour, IStorageEvent
{
    public BirthEngine birthEngine;

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        Newborn newborn = interactable.GetComponent<Newborn>();
        if(newborn != null)
        {
            birthEngine.NewbornIsInCradle(newborn);
        }
    }

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        birthEngine.NewbornLeftCradle();
    }
}
