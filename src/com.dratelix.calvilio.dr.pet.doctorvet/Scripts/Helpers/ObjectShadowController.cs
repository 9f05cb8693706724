/*
 * Hides a draggable object's shadow while it is touched, and shows it again with a quick grow
 * tween once the object rests on a surface-layer collider at about the same height. Touch start
 * hides the shadow. Touch end only clears the touching flag, so the shadow comes back on the next
 * collision-stay check that passes.
 */
using DG.Tweening;
using UnityEngine;

public class ObjectShadowController : TouchEvent
{
	public GameObject shadowTransform;

	public Vector3 shadowScale = Vector3.one;

	private const int surfaceLayerNum = 14;

	private bool isShowingShadow = true;

	private bool isTouching;

	public bool isDebug;

	public override bool OnTouchStarted(UnityEngine.EventSystems.PointerEventData eventData = null)
	{
		SetShadow(false);
		isTouching = true;
		return false;
	}

	public override bool OnTouchEnded(UnityEngine.EventSystems.PointerEventData eventData = null)
	{
		isTouching = false;
		return false;
	}

	public void SetShadow(bool newShadowState)
	{
		if (newShadowState)
		{
			shadowTransform.SetActive(true);
			shadowTransform.transform.DOScale(shadowScale, 0.2f).SetEase(Ease.OutExpo);
		}
		else
		{
			shadowTransform.SetActive(false);
			// Reset to 0.4 so the next show tween grows from that size up to shadowScale.
			shadowTransform.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		}
		isShowingShadow = newShadowState;
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		// Skips the check once the shadow is shown, and while the object is touched, so the shadow
		// stays hidden during a drag.
		if (isShowingShadow || isTouching)
		{
			return;
		}
		// Tolerance is ±0.1 around the other collider's pivot height; for example, a surface at
		// y=1.0 accepts positions strictly between 0.9 and 1.1.
		float maxY = collisionInfo.transform.position.y + 0.1f;
		float minY = collisionInfo.transform.position.y - 0.1f;
		if (collisionInfo.collider.gameObject.layer == surfaceLayerNum && transform.position.y < maxY && transform.position.y > minY)
		{
			SetShadow(true);
			return;
		}
		if (isDebug)
		{
			Debug.Log("---");
			Debug.Log(maxY);
			Debug.Log(minY);
			Debug.Log(transform.position.y);
			Debug.Log("****");
		}
	}

	private void Start()
	{
		SetShadow(false);
	}
}
