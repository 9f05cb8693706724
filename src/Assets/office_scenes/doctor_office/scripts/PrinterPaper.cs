/*
 * Behaviour of one printed paper sheet. The first touch takes it off the printer and frees the
 * dispenser. When the sheet has been disposed, it is put back hidden under its starting parent
 * with physics restored. The dispenser then updates its stack view.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;

public class PrinterPaper : TouchEvent, IDisposableEvent
{
    public PrinterPaperDispenser printerPaperDispenser;
    [HideInInspector]
    public bool isPaperOnPrinter;

    /// <summary>
    /// The parent recorded at Start. ResetPaper returns the sheet to it.
    /// </summary>
    private Transform startingGroup;
    private Interactable interactable;

    void IDisposableEvent.OnDisposeStart()
    {
        
    }

    void IDisposableEvent.OnDisposeEnd()
    {
        // ResetPaper runs first so the sheet is back in the group before the dispenser counts the
        // children.
        ResetPaper();
        printerPaperDispenser.UpdatePaperView(0);
    }

    public override bool OnTouchStarted(PointerEventData eventData = null)
    {
        // Only the first touch after dispensing does anything. Reparenting moves the sheet out of
        // the dispenser's group into the current location's interactables.
        if (isPaperOnPrinter)
        {
            transform.SetParent(Singleton<SceneNavigationController>.instance.actualLocation.interactablesGroup);
            printerPaperDispenser.OnPaperRemoved();
            isPaperOnPrinter = false;
        }

        return false;
    }

    private void ResetPaper()
    {
        transform.SetParent(startingGroup);
        transform.localPosition = Vector3.zero;
        gameObject.SetActive(false);
        // Undoes the kinematic state and the trigger setting, so the sheet behaves normally when
        // it is dispensed again.
        interactable.interactableRigidbody.isKinematic = false;
        interactable.surfaceCollider.isTrigger = false;
    }

    private void Awake()
    {
        interactable = GetComponent<Interactable>();
    }

    private void Start()
    {
        startingGroup = transform.parent;
    }
}
