/*
 * Prints paper sheets that are kept hidden as children of printerPaperGroup. A tap takes the last
 * child, places it on the printer and slides it out over 1 s. After that the printer stays busy
 * until PrinterPaper reports that the sheet was touched away. A returned sheet is reparented to
 * the end of the group, so it is the next one dispensed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class PrinterPaperDispenser : MonoBehaviour, IFeedbackAction
{
    public Transform printerPaperSheet;
    public Transform printerPaperGroup;
    public GameObject paperView;

    /// <summary>
    /// Set when a sheet is dispensed and cleared only by OnPaperRemoved. Taps do nothing in
    /// between.
    /// </summary>
    private bool isBusy;

    public void OnPaperRemoved()
    {
        isBusy = false;
    }

    /// <summary>
    /// paperView shows while the group holds more than paperNumDelta children. A delta of 1 leaves
    /// out the sheet still sitting on the printer, which is a child until it is touched.
    /// </summary>
    public void UpdatePaperView(int paperNumDelta)
    {
        paperView.SetActive(printerPaperGroup.childCount > paperNumDelta);
    }

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        if(printerPaperGroup.childCount > 0 && isBusy == false)
        {
            isBusy = true;
            Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.printerOnTap, SoundKitChannel.SFX_CHANNEL);
            Singleton<EffectsController>.instance.ShowTapParticles(eventData.position, false);

            // The sheet taken is always the last child of the group.
            var printerPaper = printerPaperGroup.GetChild(printerPaperGroup.childCount - 1).GetComponent<Interactable>();

            printerPaperSheet.localPosition = new Vector3(0, 0.57f, 0.33f);
            printerPaper.transform.localScale = Vector3.one;
            printerPaper.transform.localPosition = Vector3.zero;
            printerPaper.transform.localRotation = Quaternion.identity;
            printerPaper.view.transform.localRotation = Quaternion.Euler(new Vector3(70, 0, 0));
            // The sheet is made kinematic so the slide tween alone moves it. It becomes dynamic
            // again when the slide completes.
            printerPaper.GetComponent<Rigidbody>().isKinematic = true;
            printerPaper.GetComponent<Rigidbody>().useGravity = false;
            printerPaper.gameObject.SetActive(true);
            printerPaper.SetBusy(true);
            // Marks the sheet so that its first touch reparents it and frees the printer.
            printerPaper.gameObject.GetComponent<PrinterPaper>().isPaperOnPrinter = true;

            printerPaperSheet.transform.DOLocalMove(new Vector3(0, -0.13f, 0.07f), 1);

            printerPaper.transform.DOLocalMove(new Vector3(0, -0.17f, -0.56f), 1).OnComplete(()=>
            {
                printerPaper.GetComponent<Rigidbody>().isKinematic = false;
                printerPaper.SetBusy(false);
            });

        }

        // Runs even when the tap is ignored. For example, with one child left that is on the
        // printer, 1 > 1 is false and the stack is hidden.
        UpdatePaperView(1);
    }

    /// <summary>
    /// Every sheet starts hidden. Dispensing is what shows one.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < printerPaperGroup.childCount; i++)
        {
            printerPaperGroup.GetChild(i).gameObject.SetActive(false);
        }
    }
}
