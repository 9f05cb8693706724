using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToiletPaperDispenser : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public GameObject paperRollView;

    public Transform paperGroup;

    private Interactable[] toiletPapers;

    public void UpdateView()
    {
        if (paperGroup.childCount > 0)
        {
            paperRollView.SetActive(true);
        }
        else
        {
            paperRollView.SetActive(false);
        }
    }

    public void RefillToiletPaper()
    {
        Interactable[] array = toiletPapers;
        foreach (Interactable interactable in array)
        {
            if (interactable.gameObject.activeInHierarchy)
            {
                interactable.disposable.Dispose();
            }
        }
        UpdateView();
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        if (paperGroup.childCount > 0)
        {
            Interactable component = paperGroup.GetChild(0).GetComponent<Interactable>();
            component.interactableRigidbody.isKinematic = false;
            component.surfaceCollider.isTrigger = false;
            component.SetBusy(false);
            component.gameObject.SetActive(true);
            component.transform.SetParent(CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);
            Interactable.TransferTouch(eventData, component.gameObject);
            UpdateView();
        }
    }

    private void Start()
    {
        toiletPapers = new Interactable[paperGroup.childCount];
        for (int i = 0; i < paperGroup.childCount; i++)
        {
            paperGroup.GetChild(i).gameObject.SetActive(false);
            toiletPapers[i] = paperGroup.GetChild(i).GetComponent<Interactable>();
        }
    }
}
