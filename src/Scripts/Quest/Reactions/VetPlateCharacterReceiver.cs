/*
 * Makes the character on the plate eat when kibble is there. Capture stores the character and
 * marks it waiting, then checks. VetPlateKibbleReceiver runs the same check after a refill, so
 * eating starts whichever arrives last. Eating sets the character's state and has the bowl empty
 * itself. It also locks the touch collider for 2 s, with the eating sound at 1 s.
 */
using UnityEngine;
using DG.Tweening;

public class VetPlateCharacterReceiver : MonoBehaviour, ICharacterCaptorEvents
{
    public VetPlateKibbleReceiver vetPlateKibbleReceiver;
    public LogicLockerCollider touchColliderLogicLocker;

    /// <summary>
    /// Set on capture and cleared on release; CheckIfCharacterEats uses it only while
    /// isCharacterWaiting is true.
    /// </summary>
    private CharacterProperty standingCharacter;
    private bool isCharacterWaiting;

    public void OnCharacterCaptured(Interactable interactable, bool playSound)
    {
        standingCharacter = interactable.character;

        isCharacterWaiting = true;

        CheckIfCharacterEats();
    }

    public void OnCharacterReleased(Interactable interactable, bool playSound)
    {
        standingCharacter = null;

        isCharacterWaiting = false;
    }

    public void OnDragCharacterOver(Interactable interactable)
    {
        //disable feedback on drag over, it is needed only on capture
    }

    public void OnDragCharacterExit(Interactable interactable)
    {
        //disable feedback on drag over, it is needed only on capture
    }

    /// <summary>
    /// Public because VetPlateKibbleReceiver calls it when a refill ends.
    /// </summary>
    public void CheckIfCharacterEats()
    {
        if (isCharacterWaiting && vetPlateKibbleReceiver.isKibbleOnPlate)
        {
            standingCharacter.stateController.SetState(CharacterState.Eating);

            vetPlateKibbleReceiver.SpendFood();

            // Paired with RemoveLock in EndEating, 2 s later.
            touchColliderLogicLocker.AddLock();

            DOVirtual.DelayedCall(1f, PlayEatingSound);
            DOVirtual.DelayedCall(2f, EndEating);
        }
    }

    private void PlayEatingSound()
    {
        PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.bowlEat);
    }

    private void EndEating()
    {
        touchColliderLogicLocker.RemoveLock();
    }
}
