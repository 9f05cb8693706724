/*
 * Marks an interactable that TransferCharacterToLocation may move even though it has no character.
 */
using UnityEngine;

public class AllowInteractableTransfer : MonoBehaviour {
 public CharacterCaptor characterCaptor;
}
