/*
 * Drop target that puts a dragged character into the dock at a fixed slot offset, when the
 * character isn't already docked and the dock is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionDetector : ReceiverReaction {
	#region Inspector Variables
	public CharacterSelectionDock dock;
	
	public int positionDelta;

	#endregion
	
	#region Override Functions
	
	public override bool CheckReactionConditions(Interactable interactable){

		if (interactableToReact == null && interactable.character && !interactable.character.isCharacterInDock && dock.slider.dockOpened)
			return true;
		else
			return false;

	}

	public override bool OnDropOver(Interactable interactable)	{
		
		// Only the interactable held in interactableToReact is accepted; clearing it after adding
		// lets the next drag qualify again.
		if (interactable == interactableToReact){
			
			dock.AddCharacterToDock(interactable.character, positionDelta, false);
			GameManager.instance.soundKit.PlayClip (SceneSound.instance.CloseWindow, CalviLioKit.SoundKitChannel.SFX_CHANNEL);

			interactableToReact = null;
			
			return true;
			
		} else
			return false;
		
	}
	
	public override void OnDragExit(Interactable interactable){
		
		if (interactable == interactableToReact)
			interactableToReact = null;
		
	}
		
	#endregion
}
