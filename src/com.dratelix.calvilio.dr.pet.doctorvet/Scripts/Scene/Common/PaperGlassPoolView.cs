/*
 * Mirrors the size of the sibling InteractablesPool with a row of glass views. The first N views
 * are shown, where N is the pool's child count, and the row refreshes on every pool add or remove.
 */
using DG.Tweening;
using UnityEngine;

public class PaperGlassPoolView : MonoBehaviour, IPoolReaction
{
	public GameObject[] paperGlassViews;

	private InteractablesPool pool;

	public void UpdateView(int bottleDelta = 0)
	{
		int poolChildCount = pool.GetPoolChildCount();
		for (int i = 0; i < paperGlassViews.Length; i++)
		{
			// With 3 pooled children and 5 views, views 0–2 are active and views 3–4 are hidden.
			paperGlassViews[i].SetActive(poolChildCount > i);
		}
	}

	void IPoolReaction.OnInteractableAddedToPool(Interactable interactable)
	{
		UpdateView();
	}

	void IPoolReaction.OnInteractableRemovedFromPool(Interactable interactable)
	{
		UpdateView();
	}

	private void Awake()
	{
		pool = GetComponent<InteractablesPool>();
	}
}
