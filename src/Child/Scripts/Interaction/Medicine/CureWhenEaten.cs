/*
 * Makes a medicine item cure a character when dropped on its head. CheckReactionConditions accepts
 * only non-Android characters that are infected and only on the Head part. The drop handler checks
 * the head part, a present disease and infection, then cures, shows cure particles at the
 * character, and disposes of the item if it has a disposable component. Drag over and exit do
 * nothing, and shouldCharacterLook is fixed at false, with its setter ignored.
 */
using UnityEngine;
using CalviLioKit;

public class CureWhenEaten : CharacterInteraction {

    public override bool shouldCharacterLook {
        get {
            return false;
        }
        protected set {
        }
    }

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart) {
        if (character.characterSpecies != CharacterSpecies.Android) {
            if (receiverBodyPart == CharacterBodyPart.Head) {
                if (character.disease.isInfected) {
                    return true;
                }
            }
        }

        return false;
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false) {
        // Do nothing here if being dragged over character
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart) {

    }

    /// <summary>
    /// The drop repeats the head and infection checks but not the species check. It returns true
    /// only when a cure happened.
    /// </summary>
    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart) {
        if (receiverBodyPart == CharacterBodyPart.Head && character.disease != null && character.disease.isInfected) {
            character.disease.CureInfection();

            Singleton<EffectsController>.instance.ShowCureParticles(character.transform.position);
            
            // Dispose pill from hand after eating
            if(interactable.disposable != null){
                interactable.disposable.Dispose();
            }
            
            return true;
        }

        return false;
    }
}
