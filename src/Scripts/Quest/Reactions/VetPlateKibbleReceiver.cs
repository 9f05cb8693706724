/*
 * Fills the bowl when a kibble dispenser is dragged over it. It grows kibbleView to full scale
 * over 2 s with a refill sound while the dispenser plays its pour, then sets isKibbleOnPlate and
 * asks VetPlateCharacterReceiver to check for eating. SpendFood shrinks the kibble to zero and
 * clears the flag. The bowl starts full.
 */
using UnityEngine;
using DG.Tweening;

//Add this script to Receiver containing an image you want to react to interactions
public class VetPlateKibbleReceiver : ReceiverReaction
{
    public VetPlateCharacterReceiver vetPlateCharacterReceiver;
    public Transform kibbleView;

    public bool isKibbleOnPlate { get; private set; }

    private AudioSource kibbleSource;

    /// <summary>
    /// Blocks another refill while the 2 s grow tween is running.
    /// </summary>
    private bool isAnimating;

    public override bool CheckReactionConditions(Interactable interactable)
    {
        //check if this interactable is valid for this reaction
        if (interactable.GetComponent<KibbleDispenser>() != null)
            return true;
        else
            return false;
    }

    /// <summary>
    /// A refill needs the dragged item to be interactableToReact, an empty bowl, no refill running
    /// and no pour already showing. The method always returns false.
    /// </summary>
    public override bool OnDragOver(Interactable interactable, bool isCapturedByOtherReceiver = false)
    {
        if (interactable == interactableToReact && !isKibbleOnPlate && !isAnimating)
        {
            KibbleDispenser kibbleDispenser = interactable.GetComponent<KibbleDispenser>();

            if(!kibbleDispenser.isShowingAnimation)
            {
                isAnimating = true;
                kibbleDispenser.ShowDispenseAnimation();
                RefillFood();
            }
        }

        return false;
    }

    public void SpendFood()
    {        
        // The flag clears only when the shrink ends, 0.4 + 3 = 3.4 s after the call, so refills
        // stay blocked until then.
        kibbleView.DOScale(Vector3.zero, 3f).SetDelay(0.4f).OnComplete(() => { isKibbleOnPlate = false;});
    }

    private void RefillFood()
    {
        kibbleView.DOScale(Vector3.one, 2f).OnComplete(OnRefillFoodEnded);
        kibbleSource = PlayToddlersKit.Singleton<GameManager>.instance.soundKit.PlayClip(PlayToddlersKit.Singleton<SceneSound>.instance.bowlRefill);
    }

    private void OnRefillFoodEnded()
    {
        isKibbleOnPlate = true;
        isAnimating = false;

        // Lets a character already waiting on the plate start eating now that the kibble is there.
        vetPlateCharacterReceiver.CheckIfCharacterEats();
    }

    private void Start()
    {
        isKibbleOnPlate = true;
    }
}
