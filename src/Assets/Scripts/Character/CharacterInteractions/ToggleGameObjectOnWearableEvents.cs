/*
 * Keeps a target object active while the item is worn and inactive otherwise, or the reverse when
 * activeWhenWeared is false; Start applies the unworn state.
 */
using UnityEngine;

public class ToggleGameObjectOnWearableEvents : MonoBehaviour, IWearableEvents
{
    public GameObject target;
    public bool activeWhenWeared = true;

    void IWearableEvents.OnReleaseFromWearing(CharacterProperty character)
    {
        target.SetActive(!activeWhenWeared);
    }

    void IWearableEvents.OnWearing(CharacterProperty character)
    {
        target.SetActive(activeWhenWeared);
    }

    private void Start()
    {
        target.SetActive(!activeWhenWeared);
    }
}
