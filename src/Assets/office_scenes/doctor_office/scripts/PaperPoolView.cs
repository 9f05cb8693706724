/*
 * Shows a paper model only while the pool on the same GameObject holds at least one interactable.
 * It checks again on every add and every removal.
 */
using UnityEngine;
using CalviLioKit;

public class PaperPoolView : MonoBehaviour, IPoolReaction
{
    public GameObject paperView;

    private InteractablesPool pool;

    void IPoolReaction.OnInteractableAddedToPool(Interactable interactable)
    {
        UpdateView();
    }

    void IPoolReaction.OnInteractableRemovedFromPool(Interactable interactable)
    {
        UpdateView();
    }

    private void UpdateView()
    {
        paperView.SetActive(pool.GetPoolChildCount() > 0);
    }

    private void Awake()
    {
        // The pool must be on this same GameObject.
        pool = GetComponent<InteractablesPool>();
    }
}
