/*
 * Plays a pour animation on a dispenser and tracks whether it still has content.
 * ShowServingTransition tilts and lifts the view, then after a delay turns it to the end pose and
 * lowers it back. isDispensing is cleared when that last rotation finishes.
 * DrinkablePropertyReceiver calls it when a refill happens and reads hasContent before starting
 * one. Ending a touch cancels any pour that is still running.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class DrinkDispenser : TouchEvent
{
    public DrinkType dispenserDrinkType;
    public Vector3 servingRotation;
    public Vector3 endServingRotation;

    private Interactable interactable;

    /// <summary>
    /// The four tweens are kept so CancelServingTransition can kill whichever ones are still
    /// running.
    /// </summary>
    private Tweener initRotationTweener;
    private Tweener initMoveTweener;
    private Tweener finalRotationTweener;
    private Tweener finalMoveTweener;

    public bool hasContentOnStart = true;

    public bool isDispensing { get; private set; }
    public bool hasContent { get; private set; }

    public override bool OnTouchWillEnd(PointerEventData eventData = null)
    {
        CancelServingTransition();
        return false;
    }

    public void SetContent(bool newContent)
    {
        hasContent = newContent;
    }

    public void ShowServingTransition()
    {
        // Ignoring repeat calls keeps overlapping tweens from fighting over the same view
        // transform.
        if (isDispensing)
            return;

        isDispensing = true;

        initRotationTweener = interactable.view.transform.DOLocalRotate(servingRotation, 0.2f); ;
        initMoveTweener = interactable.view.transform.DOLocalMove(new Vector3(0, 0.5f, 0), 0.2f);

        // The end phase starts at 0.4 s, after the 0.2 s lift has finished, so a full pour lasts
        // 0.8 s.
        finalRotationTweener = interactable.view.transform.DOLocalRotate(endServingRotation, 0.4f).SetDelay(0.4f).OnComplete(() =>
        {
            isDispensing = false;
        });

        finalMoveTweener = interactable.view.transform.DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.4f);
    }

    public void CancelServingTransition()
    {
        if (initRotationTweener != null)
        {
            initRotationTweener.Kill();
            initRotationTweener = null;
        }

        if (finalRotationTweener != null)
        {
            finalRotationTweener.Kill();
            finalRotationTweener = null;
        }

        if (initMoveTweener != null)
        {
            initMoveTweener.Kill();
            initMoveTweener = null;
        }

        if (finalMoveTweener != null)
        {
            finalMoveTweener.Kill();
            finalMoveTweener = null;
        }

        // The completion callback that would clear this flag was killed with its tween, so it is
        // cleared here to let the next pour start.
        isDispensing = false;

        interactable.view.transform.localPosition = Vector3.zero;
    }

    private void Awake()
    {
        interactable = GetComponent<Interactable>();
        hasContent = hasContentOnStart;
    }
}
