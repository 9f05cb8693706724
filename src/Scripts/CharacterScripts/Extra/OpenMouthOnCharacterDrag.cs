/*
 * Opens a human character's mouth while an item hovers over the face. Afterwards it restores the
 * state held by the state controller.
 */
using CalviLioKit;
using UnityEngine;

/// <summary>
/// The <see cref="OpenMouthOnCharacterDrag"/> script uses for opening character mouth.
/// </summary>
public class OpenMouthOnCharacterDrag : CharacterInteraction
{
    public CharacterAge[] supportedAges;

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // A face or head zone qualifies only for humans whose age is listed, so an empty
        // supportedAges array never matches.
        if (character.characterSpecies == CharacterSpecies.Human)
        {
            if (receiverBodyPart == CharacterBodyPart.Face || receiverBodyPart == CharacterBodyPart.Head)
            {
                foreach (CharacterAge supportedAge in supportedAges)
                {
                    if (supportedAge == character.characterAge)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable=false)
    {
        // Head zones pass the check but take no action here, and the flag stops the state from
        // being set again on every drag-over.
        if (receiverBodyPart == CharacterBodyPart.Face && character.stateController.isOpeningMouth == false)
        {
            character.stateController.SetState(CharacterState.OpeningMouth);
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (receiverBodyPart == CharacterBodyPart.Face && character.stateController.isOpeningMouth)
        {
            // Applies again the state stored in stateController.characterState.
            character.stateController.SetState(character.stateController.characterState);
        }
    }
}
