/*
 * Keeps the list of characters riding the elevator, filled and emptied by captor and storage
 * callbacks, and moves them into a new location when the elevator arrives there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElevatorContent : MonoBehaviour
{
    private List<CharacterProperty> characters = new List<CharacterProperty>();

    [HideInInspector]
    public LocationNavigationController lastElevatorFloor;

    public void SetElevatorInLocation(LocationNavigationController location, Transform elevatorGroup)
    {
        transform.SetParent(elevatorGroup);

        for (int i = 0; i < characters.Count; i++)
        {
            CharacterProperty character = characters[i];

            // Removal uses the character's old location, so it must run before characterLocation
            // is overwritten below.
            character.characterLocation.RemoveCharacterFromLocation(character, false);
            location.AddCharacterToLocation(character, true);

            character.characterLocation = location;
        }
    }

    public void ResetElevatorPosition()
    {
        // The offset is local, so it is measured from the group the content was last parented to.
        transform.localPosition = new Vector3(0, 0, 3.75f);
    }

    public void OnCharacterCaptured(CharacterProperty character)
    {
        // Adding the same character twice leaves two entries, and Remove drops only one.
        characters.Add(character);
    }

    public void OnCharacterReleased(CharacterProperty character)
    {
        characters.Remove(character);
    }
}
