/*
 * Shows one tray model per item in the InteractablesPool on the same GameObject, up to
 * trayViews.Length, and refreshes on every add and remove.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;

public class TrayPoolView : MonoBehaviour, IPoolReaction
{
    public GameObject[] trayViews;
    InteractablesPool pool;

    void IPoolReaction.OnInteractableAddedToPool(Interactable interactable)
    {
        UpdateView();
    }

    void IPoolReaction.OnInteractableRemovedFromPool(Interactable interactable)
    {
        UpdateView();
    }

    void UpdateView()
    {
        int numTrays = trayViews.Length;

        for(int i = 0; i < numTrays; i++)
        {
            bool isActive = trayViews[i].activeInHierarchy;
            bool activeView = pool.GetPoolChildCount() > i;
            trayViews[i].SetActive(activeView);
            // Only a tray that has just become visible drops in, from one unit up onto a stack at
            // 0.06 per index. With three trays, the third lands at Y 0.12.
            if(activeView && !isActive)
            {
                trayViews[i].transform.localPosition = Vector3.up;
                trayViews[i].transform.DOLocalMoveY(0.06f * i, 0.3f).SetEase(Ease.OutBounce);
            }
        }
    }

    private void Awake()
    {
        pool = GetComponent<InteractablesPool>();
    }
}
