/*
 * In the free version, detaches this character from its location and captor during Awake, then
 * after a 0.5 second delay moves it to the selection bar. Needs a CharacterProperty on the same
 * object and the GameManager singleton at Awake.
 */
using DG.Tweening;
using CalviLioKit;
using UnityEngine;

public class RemoveCharacterOnFreeVersion : MonoBehaviour
{
    private CharacterProperty characterProperty;

    void Awake()
    {
        characterProperty = GetComponent<CharacterProperty>();

        if (Singleton<GameManager>.instance.appDefinition.isFullVersion == false)
        {
            characterProperty.characterLocation = null;
            characterProperty.characterCaptor = null;
        }
    }

    private void DelayedHideCharacter()
    {
        characterProperty.SetCharacterInSelectionBar();
    }

    private void Start()
    {
        if (Singleton<GameManager>.instance.appDefinition.isFullVersion == false)
        {
            DOVirtual.DelayedCall(0.5f, DelayedHideCharacter);
        }
    }
}
