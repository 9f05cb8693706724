/*
 * Lets a human character drink from a dragged container, lowering a stored amount and scaling a
 * content mesh to match. CheckReactionConditions claims one character at a time. Holding the item
 * over that character's face waits half a second and puts the character in the drinking state.
 * After that, each further drag-over call removes one unit until the floor of 10 ends the drink.
 * Leaving or dropping releases the claim, refill and disposal reset the amount, and sibling
 * IDrinkPropertyEvent components hear about refills and depletion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using CalviLioKit;


public class DrinkableProperty : CharacterInteraction, IDisposableEvent
{
    public CharacterAge[] supportedAges;
    public float drinkAmountOnStart;
    public Transform contentGroup;

    /// <summary>
    /// Gathered from the same GameObject in Start, so listeners such as view or sound switches must
    /// sit beside this component.
    /// </summary>
    private IDrinkPropertyEvent[] drinkEvents;
    /// <summary>
    /// Set by CheckReactionConditions and cleared by StopDrinking; while it is set, no other
    /// character passes the conditions.
    /// </summary>
    private CharacterProperty drinkingCharacter;
    private bool isWaitingForDrink;
    private bool isDrinking;

    /// <summary>
    /// Kept so StopDrinking can cancel the half-second delay if the item leaves before drinking
    /// begins.
    /// </summary>
    private IEnumerator startDrinkingDelayed;

    public override bool shouldCharacterLook
    {
        get
        {
            return false;
        }
        protected set
        {
        }
    }

    public float drinkAmount { get; private set; }
    public DrinkablePropertyContent drinkContent { get; private set; }

    public override bool CheckReactionConditions(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        // Only humans receiving the item at the face qualify, and only while no one else holds the
        // claim.
        if (character.characterSpecies == CharacterSpecies.Human && receiverBodyPart == CharacterBodyPart.Face
            && drinkingCharacter == null)
        {
            // A captor must allow edibles and drinks; an uncaptured character always passes this
            // step.
            if ((character.characterCaptor != null && character.characterCaptor.allowEdiblesAndDrinks)
                || character.characterCaptor == null)
            {
                foreach (CharacterAge characterAge in supportedAges)
                {
                    if (characterAge == character.characterAge)
                    {
                        // A successful check records the drinker as a side effect, and the drag
                        // callbacks later compare against it.
                        drinkingCharacter = character;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    void IDisposableEvent.OnDisposeStart()
    {
        drinkAmount = drinkAmountOnStart;
        UpdateView();
    }

    void IDisposableEvent.OnDisposeEnd()
    {
        
    }

    public override void OnDragOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart, bool isCapturedByOtherInteractable = false)
    {
        if (receiverBodyPart == CharacterBodyPart.Face && character == drinkingCharacter)
        {
            // Once drinking has started, every drag-over call on the face drinks one unit.
            if (isDrinking)
            {
                Drink();
            }
            else if (!isWaitingForDrink && drinkAmount > 10)
            {
                // A drink only starts when more than the 10-unit floor remains, so an emptied
                // container cannot start again.
                isWaitingForDrink = true;
                startDrinkingDelayed = StartDrinking();
                StartCoroutine(startDrinkingDelayed);
            }
        }
    }

    public override void OnDragExitCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (receiverBodyPart == CharacterBodyPart.Face && character == drinkingCharacter)
        {
            StopDrinking();
        }
    }

    public override bool OnDropOverCharacter(CharacterProperty character, CharacterBodyPart receiverBodyPart)
    {
        if (receiverBodyPart == CharacterBodyPart.Face && character == drinkingCharacter)
        {
            StopDrinking();
        }

        return false;
    }

    public void UpdateDrinkAmount(float newAmount)
    {
        drinkAmount = newAmount;
        UpdateView();
    }

    public bool Refill()
    {
        // Growing the content group to scale one matches what UpdateView gives at 100: xz = 100 ×
        // 0.004 + 0.6 = 1.0 and y = 100 × 0.01 = 1.0.
        contentGroup.gameObject.SetActive(true);
        contentGroup.DOScale(Vector3.one, 0.5f);
        drinkAmount = 100;

        GameManager.instance.soundKit.PlayClip(SceneSound.instance.liquidRefill, SoundKitChannel.SFX_CHANNEL);

        // Listeners run after the amount is already back at 100.
        foreach (IDrinkPropertyEvent drinkEvent in drinkEvents)
        {
            drinkEvent.OnDrinkRefill();
        }

        return true;
    }

    private void Drink()
    {
        // Example: at 11 one drink leaves 10 and only redraws; the next call gives 9, which is
        // clamped to 10 and finishes the drink.
        drinkAmount -= 1;

        if (drinkAmount < 10)
        {
            drinkAmount = 10;
            FinishDrink();
        }
        else
        {
            UpdateView();
        }
    }

    private void UpdateView()
    {
        // Width runs from 0.6 to 1.0 and height from 0 to 1.0 as the amount goes from 0 to 100; at
        // 50, xz is 0.8 and y is 0.5.
        float xz = (drinkAmount * 0.004f) + 0.6f;
        if (contentGroup != null)
        {
            contentGroup.localScale = new Vector3(xz, drinkAmount * 0.01f, xz);
            // Reactivates the group, which FinishDrink hides.
            contentGroup.gameObject.SetActive(true);
        }
    }

    private IEnumerator StartDrinking()
    {
        // The half-second delay keeps a brief pass over the face from starting a drink.
        yield return new WaitForSeconds(0.5f);

        isDrinking = true;
        drinkingCharacter.stateController.SetState(CharacterState.Drinking);
    }

    private void FinishDrink()
    {
        // Stopping first clears the drinker before the depletion listeners run.
        StopDrinking();

        if (contentGroup != null)
        {
            contentGroup.gameObject.SetActive(false);
        }

        foreach (IDrinkPropertyEvent drinkEvent in drinkEvents)
        {
            drinkEvent.OnDrinkDepleted();
        }
    }

    private void StopDrinking()
    {
        if(startDrinkingDelayed != null)
        {
            StopCoroutine(startDrinkingDelayed);
        }

        if (isDrinking)
        {
            // Only a started drink changed the character's state, so only then is it set to the
            // controller's characterState.
            drinkingCharacter.stateController.SetState(drinkingCharacter.stateController.characterState);
        }

        isDrinking = false;
        isWaitingForDrink = false;
        // Clearing the drinker lets the next CheckReactionConditions claim a character again.
        drinkingCharacter = null;
    }

    private void Start()
    {
        drinkEvents = GetComponents<IDrinkPropertyEvent>();
        drinkContent = GetComponent<DrinkablePropertyContent>();

        drinkAmount = drinkAmountOnStart;
        UpdateView();
    }
}
