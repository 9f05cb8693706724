/*
 * Acts as a gift that holds one hidden Interactable under giftContent. WrapContent stores an item
 * only when the gift is empty. A tap unwraps it: the item moves to the current location's
 * interactables group, appears with confetti and an upward force, and the gift's own Interactable
 * goes back to giftsPool. isInCounter marks a gift sitting on the counter. A tap or a touch start
 * clears it here and on counterReceiver, so another gift can be wrapped.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToyStoreGift : TouchEvent
{
    public ToyStoreGiftCounterReceiver counterReceiver;
    public Transform giftContent;
    public InteractablesPool giftsPool;
    public GameObject gifts;
    [HideInInspector]
    public bool isInCounter = false;

    private Interactable interactable;

    public override bool OnTap(PointerEventData eventData = null)
    {
        if(giftContent.childCount > 0)
        {
            // Only the first child is taken, because WrapContent refuses to add a second one.
            Interactable content = giftContent.GetChild(0).gameObject.GetComponent<Interactable>();
            content.transform.SetParent(SceneNavigationController.instance.actualLocation.interactablesGroup);
            content.interactableRigidbody.velocity = Vector3.zero;
            content.view.transform.localScale = content.scaleOnDrop;
            content.view.transform.localRotation = Quaternion.Euler(content.rotationOnDrop);

            EffectsController.instance.ShowConfettiParticles(transform.position);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.smokeBurst);
            content.gameObject.SetActive(true);
            content.interactableRigidbody.AddForce(new Vector3(0, 150f, 0));

            if(isInCounter)
            {
                isInCounter = false;
                counterReceiver.isGiftOnCounter = false;
            }

            gifts.SetActive(true);

            // The gift returns to the pool only when it had content. Tapping an empty gift does
            // nothing and still returns false.
            giftsPool.AddToPool(interactable);
        }

        return false;
    }
    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        if (isInCounter)
        {
            interactable.interactableRigidbody.isKinematic = false;
            isInCounter = false;
            counterReceiver.isGiftOnCounter = false;
        }

        return false;
    }

    public void WrapContent(Interactable newContent)
    {
        if (giftContent.childCount <= 0)
        {
            newContent.interactableRigidbody.velocity = Vector3.zero;
            newContent.transform.SetParent(giftContent);
            newContent.transform.localPosition = Vector3.zero;

            newContent.gameObject.SetActive(false);
        }
    }

    public void OnGiftLeftPool()
    {
        isInCounter = true;
    }

    void Awake()
    {
        interactable = GetComponent<Interactable>();
    }
}
