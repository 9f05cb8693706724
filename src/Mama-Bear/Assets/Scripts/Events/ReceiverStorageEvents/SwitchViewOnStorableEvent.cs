/*
 * Swaps between two views when the storable on this object is stored or released, and starts in
 * the released view.
 */
using UnityEngine;

public class SwitchViewOnStorableEvent : MonoBehaviour, IStorableEvent
{
    public GameObject viewOnStored;
    public GameObject viewOnReleased;

    void IStorableEvent.OnReleased(ReceiverStorage storage)
    {
        viewOnStored.gameObject.SetActive(false);
        viewOnReleased.gameObject.SetActive(true);
    }

    void IStorableEvent.OnStored(ReceiverStorage storage)
    {
        viewOnStored.gameObject.SetActive(true);
        viewOnReleased.gameObject.SetActive(false);
    }

    /// <summary>
    /// Awake sets the released look before any storage event runs, so an item stored during Start
    /// then flips to the stored view.
    /// </summary>
    void Awake()
    {
        viewOnStored.gameObject.SetActive(false);
        viewOnReleased.gameObject.SetActive(true);
    }
}
