/*
 * Wraps an item dropped on the counter into a gift taken from giftsPool. It accepts items that
 * have both a storable and a wearable component, unless they are gifts themselves. OnDropOver
 * refuses while a gift is already on the counter or the pool has none available. Otherwise it
 * wraps the item, marks the counter as occupied and plays a hop tween.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToyStoreGiftCounterReceiver : ReceiverReaction
{
    [HideInInspector]
    public bool isGiftOnCounter = false;
    public InteractablesPool giftsPool;
    public ParticleSystem confettiParticles;
    public GameObject gifts;

    public override bool CheckReactionConditions(Interactable interactable)
    {
        if(interactable.storable != null && interactable.wearable != null && interactable.interactableType != InteractableType.ToyStoreGift)
        {
            return true;
        }

        return false;
    }

    public override bool OnDropOver(Interactable interactable)
    {
        CheckGifts();

        if (isGiftOnCounter || !giftsPool.GetIfInteractableIsAvailableOnPool())
        {
            return false;
        }

        if(interactable == interactableToReact)
        {
            Interactable toyStoreGift = giftsPool.GetFromPool(0);
            confettiParticles.Play();
            toyStoreGift.GetComponent<ToyStoreGift>().WrapContent(interactable);
            toyStoreGift.GetComponent<ToyStoreGift>().OnGiftLeftPool();
            toyStoreGift.interactableRigidbody.isKinematic = true;

            isGiftOnCounter = true;

            // Hop tween: the gift moves up 0.4 over 0.1 s and back down after 0.1 s. Meanwhile it
            // squashes to 0.7/1.3/0.7, then springs back to scale one from 0.2 s.
            toyStoreGift.view.transform.DOLocalMoveY(0.4f, 0.1f);
            toyStoreGift.view.transform.DOLocalMoveY(0f, 0.1f).SetDelay(0.1f);
            toyStoreGift.view.transform.DOScale(new Vector3(0.7f, 1.3f, 0.7f), 0.1f);
            toyStoreGift.view.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutElastic).SetDelay(0.2f); 

            GameManager.instance.soundKit.PlayClip(SceneSound.instance.wrapGift);

            return true;
        }

        return false;
    }

    void CheckGifts()
    {
        // Hides the gifts display when one gift or none is left in the pool. With two or more
        // gifts it stays shown.
        if (giftsPool.GetPoolChildCount() <= 1)
        {
            gifts.SetActive(false);
        }
        else
        {
            gifts.SetActive(true);
        }
    }
}
