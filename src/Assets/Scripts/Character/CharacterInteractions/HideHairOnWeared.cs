/*
 * While the item is worn, the character's appearance receives UpdateHairWithHat(false), and it
 * receives true after release; characters without an appearance are skipped.
 */
using UnityEngine;

public class HideHairOnWeared : MonoBehaviour, IWearableEvents
{
    void IWearableEvents.OnReleaseFromWearing(CharacterProperty character)
    {
        if (character.appearance != null)
        {
            character.appearance.UpdateHairWithHat(true);
        }
    }

    void IWearableEvents.OnWearing(CharacterProperty character)
    {
        if (character.appearance != null)
        {
            character.appearance.UpdateHairWithHat(false);
        }
    }
}
