/*
 * Shows one object while the item is worn and another after release. The released view is shown
 * from Awake until the item is first worn.
 */
using UnityEngine;

public class SwitchViewOnWearableEvent : MonoBehaviour, IWearableEvents
{
    public GameObject viewOnWearing;
    public GameObject viewOnReleased;

    void IWearableEvents.OnReleaseFromWearing(CharacterProperty character)
    {
        viewOnWearing.SetActive(false);
        viewOnReleased.SetActive(true);
    }

    void IWearableEvents.OnWearing(CharacterProperty character)
    {
        viewOnWearing.SetActive(true);
        viewOnReleased.SetActive(false);
    }

    private void Awake()
    {
        viewOnWearing.SetActive(false);
        viewOnReleased.SetActive(true);
    }
}
