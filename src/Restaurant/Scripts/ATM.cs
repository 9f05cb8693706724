/*
 * Dispenses bills one at a time from hidden children of billGroup. Each tap takes the last child,
 * slides it out of the slot while kinematic, then hands it to physics. isBusy blocks further taps
 * until the taken bill reports through OnBillRemoved that it was picked up. UpdateView shows the
 * empty-machine view whenever billGroup has no children.
 */
using CalviLioKit;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ATM : MonoBehaviour, IFeedbackAction
{
	public Transform billGroup;
	public GameObject emptyATMView;

	/// <summary>
	/// Set on a successful tap and cleared only by OnBillRemoved, so a bill left untouched in the
	/// slot blocks further dispensing.
	/// </summary>
	private bool isBusy;


	public void UpdateView()
	{
		if (billGroup.childCount == 0)
		{
			emptyATMView.SetActive(true);
		}
		else emptyATMView.SetActive(false);
	}


	public void OnBillRemoved()
	{
		isBusy = false;
	}


	void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
	{
		if (billGroup.childCount > 0 && !isBusy)
		{
			isBusy = true;

			Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.atmOnTap, SoundKitChannel.SFX_CHANNEL);
			Singleton<EffectsController>.instance.ShowTapParticles(eventData.position, false);

			// The bill stays a child of billGroup until it is touched, so the UpdateView call
			// below still counts it and the empty view appears only after the last bill is taken
			// away.
			var bill = billGroup.GetChild(billGroup.childCount - 1).GetComponent<Interactable>();

			bill.transform.localScale = Vector3.one;
			bill.transform.localPosition = Vector3.zero;
			bill.transform.localRotation = Quaternion.identity;
			bill.view.transform.localRotation = Quaternion.Euler(45f, 0f, 0f);
			bill.GetComponent<Rigidbody>().isKinematic = true;
			bill.GetComponent<Rigidbody>().useGravity = false;
			bill.gameObject.SetActive(true);
			bill.SetBusy(true);

			bill.gameObject.GetComponent<ATM_Money>().isOnAtm = true;

			bill.transform.DOLocalMove(new Vector3(0f, -0.26f, -0.26f), 0.5f).SetEase(Ease.Linear).OnComplete(() =>
			{
				bill.GetComponent<Rigidbody>().isKinematic = false;
				bill.SetBusy(false);
			});

			UpdateView();
		}
	}


	private void Start()
	{
		// Every stored bill starts hidden; a tap reactivates one at a time.
		for (int i=0; i<billGroup.childCount; i++)
		{
			billGroup.GetChild(i).gameObject.SetActive(false);
		}

		UpdateView();
	}
}
