/*
 * Plays the character's pickup voice from CharacterVoices when a touch starts on it, and returns
 * false to the TouchEvent caller.
 */
using UnityEngine.EventSystems;

public class CharacterTouchEvents : TouchEvent {

    private CharacterVoices characterVoices;

    void Awake() {
        characterVoices = GetComponent<CharacterVoices>();
    }

    public override bool OnTouchStarted(PointerEventData eventData = null) {
        characterVoices.PlayPickupVoice();

        return false;
    }
}
