/*
 * Shows vetOperatingScreen when a non-humanoid character is captured, with a heart monitor sound
 * if playSound is set, and hides it on any release. Drag callbacks do nothing.
 */
using UnityEngine;

public class VetOperatingTable : MonoBehaviour, ICharacterCaptorEvents
{
    public GameObject vetOperatingScreen;

    public void OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        // A humanoid or character-less interactable leaves the screen as it is, but any release
        // still hides it.
        if (interactable.character && interactable.character.characterAge == CharacterAge.NonHumanoid)
        {
            vetOperatingScreen.SetActive(true);

            if (playSound)
            {
                PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.heartMonitor);
            }
        }
    }

    public void OnCharacterReleased(Interactable interactable, bool playSound)
    {
        vetOperatingScreen.SetActive(false);
    }

    public void OnDragCharacterExit(Interactable interactable)
    {
        
    }

    public void OnDragCharacterOver(Interactable interactable)
    {
        
    }
}
