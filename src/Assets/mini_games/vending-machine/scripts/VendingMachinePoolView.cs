/*
 * Shows the bottles held in the pool as a row of bottle views. Each time the pool changes, or a
 * bottle is served, it shows as many views as there are pooled bottles. A bottle that waits in the
 * tray is left out of that count.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class VendingMachinePoolView : MonoBehaviour, IPoolReaction
{
    public VendingMachineController vendingMachineController;
    public VendingMachineBottleView[] bottleViews;
    public ParticleSystem dustParticles;

    private InteractablesPool pool;

    /// <summary>
    /// A bottle that waits in the tray still counts in the pool, so it is taken off the count. For
    /// example, 3 pooled bottles with one waiting show views 0 and 1, and a delta of 1 puts dust at
    /// view 2.
    /// </summary>
    public void UpdateView(int bottleDelta = 0)
    {
        var botlesLength = pool.GetPoolChildCount();

        if (vendingMachineController.isBottleWaiting)
        {
            botlesLength--;
        }

        if(bottleDelta == 1)
        {
            dustParticles.transform.position = bottleViews[botlesLength].transform.position + new Vector3(0f, 0.35f, -0.2f);
            dustParticles.Play();
        }

        for (int i = 0; i < bottleViews.Length; i++)
        {
            var status = botlesLength > i;

            // Only views that are hidden now but are about to appear get the squashed-scale pop.
            // Views that are already visible stay as they are.
            if(bottleViews[i].gameObject.activeInHierarchy == false)
            {
                if(status == true)
                {
                    bottleViews[i].transform.localScale = new Vector3(1.3f, 0.5f, 1.3f);
                    bottleViews[i].transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
                }
            }

            bottleViews[i].gameObject.SetActive(status);

            if (status)
            {
                // Pool entry i gives the drink shown by view i, so the views keep the same order
                // as the pool.
                var bottleInteractable = pool.GetReferenceFromPool(i).GetComponent<VendingMachineBottleInteractable>();
                bottleViews[i].SetView(bottleInteractable.drinkType);
            }
        }
    }

    void IPoolReaction.OnInteractableAddedToPool(Interactable interactable)
    {
        UpdateView();
    }

    void IPoolReaction.OnInteractableRemovedFromPool(Interactable interactable)
    {
        // Runs before UpdateView so that isBottleWaiting is already false when the count is made
        // again.
        vendingMachineController.OnBottleRemoved();
        UpdateView();
    }

    private void Awake()
    {
        // The pool must be on this same GameObject.
        pool = GetComponent<InteractablesPool>();
    }
}
