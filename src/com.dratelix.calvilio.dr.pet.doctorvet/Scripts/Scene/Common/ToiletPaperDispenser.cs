/*
 * Hands out toilet paper by drag, with the children of paperGroup held hidden as stock. Each drag
 * event, while stock remains, takes the first child and makes it a physical interactable. It moves
 * that child into the current location's interactables group and passes the touch to it, so the
 * drag continues on the paper. The roll view is shown while any stock remains. Refill disposes of
 * each active paper in the list captured at Start.
 */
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
        foreach (Interactable interactable in toiletPapers)
        {
            // Only papers that are out in the scene are disposed; inactive ones are skipped.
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
            // Reparenting removes the paper from paperGroup, so childCount drops by one and the
            // next drag takes the following child.
            Interactable toiletPaper = paperGroup.GetChild(0).GetComponent<Interactable>();
            toiletPaper.interactableRigidbody.isKinematic = false;
            toiletPaper.surfaceCollider.isTrigger = false;
            toiletPaper.SetBusy(false);
            toiletPaper.gameObject.SetActive(true);
            toiletPaper.transform.SetParent(CalviLioKit.Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);
            Interactable.TransferTouch(eventData, toiletPaper.gameObject);
            UpdateView();
        }
    }

    private void Start()
    {
        // The list is built once here, so refill still reaches papers already moved out of the
        // group, but not children added later.
        toiletPapers = new Interactable[paperGroup.childCount];
        for (int i = 0; i < paperGroup.childCount; i++)
        {
            paperGroup.GetChild(i).gameObject.SetActive(false);
            toiletPapers[i] = paperGroup.GetChild(i).GetComponent<Interactable>();
        }
    }
}
