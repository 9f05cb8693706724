/*
 * Tracks whether a character carries a virus and keeps its face in step with that. Start infects
 * the character with an optional starting virus, and the Virus calls SetVirus to mark it infected.
 * The two cure methods hand the stored virus back through ReleaseInfection or
 * ReleaseInfectionAtPosition and clear it. Each change reapplies the current mouth visibility and
 * normal eyes so that the sick sprites are swapped in or out.
 */
using UnityEngine;
using CalviLioKit;

public class CharacterDisease : MonoBehaviour {
    public Transform characterDiseasesContainer;
    public Virus virusOnStart;
    
    public bool isInfected { get; private set; }

    private CharacterProperty character;
    private Virus infectionVirus;

    void Awake() {
        character = GetComponent<CharacterProperty>();
    }

    /// <summary>
    /// Runs in Start, after every Awake, so the state controller is ready when the starting
    /// infection redraws the face.
    /// </summary>
    void Start() {
        if (virusOnStart != null) {
            virusOnStart.InfectCharacter(character);
        }
    }

    public void SetVirus(Virus newVirus) {
        infectionVirus = newVirus;

        isInfected = true;

        // Passing isOpeningMouth back in keeps the mouth as it was while re-running the sick-mouth
        // check.
        character.stateController.SetMouthVisible(character.stateController.isOpeningMouth);
        character.stateController.ShowEyesNormal();
    }

    // Cure infection but do not release virus
    public void CureInfection() {
        // Assumes a virus is stored; call only while isInfected is true. Unlike the positional
        // cure, this path plays the cured sound.
        infectionVirus.ReleaseInfection(true);

        infectionVirus = null;

        isInfected = false;

        character.stateController.SetMouthVisible(character.stateController.isOpeningMouth);
        character.stateController.ShowEyesNormal();

        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.characterCured);
    }

    // Cure infection and release virus at the given position
    public void CureInfectionAndReleaseVirusAtPosition(Vector3 releasePosition) {
        infectionVirus.ReleaseInfectionAtPosition(releasePosition);

        infectionVirus = null;

        isInfected = false;

        character.stateController.SetMouthVisible(character.stateController.isOpeningMouth);
        character.stateController.ShowEyesNormal();
    }
}
