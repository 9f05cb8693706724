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
			shadowTransform.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		}
		isShowingShadow = newShadowState;
	}

	private void OnCollisionStay(Collision collisionInfo)
	{
		if (isShowingShadow || isTouching)
		{
			return;
		}
		float num = collisionInfo.transform.position.y + 0.1f;
		float num2 = collisionInfo.transform.position.y - 0.1f;
		if (collisionInfo.collider.gameObject.layer == 14 && base.transform.position.y < num && base.transform.position.y > num2)
		{
			SetShadow(true);
			return;
		}
		if (isDebug)
		{
			Debug.Log("---");
			Debug.Log(num);
			Debug.Log(num2);
			Debug.Log(base.transform.position.y);
			Debug.Log("****");
		}
	}

	private void Start()
	{
		SetShadow(false);
	}
}
