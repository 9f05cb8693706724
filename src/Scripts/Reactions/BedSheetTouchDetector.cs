/*
 * Turns horizontal drags on the bed sheet into a new sheet scale. It pushes that scale to every
 * linked BedCharacterReceiver. The first receiver's sheet transform is read as the current scale,
 * so all receivers follow that one sheet.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class BedSheetTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public BedCharacterReceiver[] bedCharacterReceivers;

    private float sheetScale;

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        sheetScale = bedCharacterReceivers[0].bedSheetTransform.localScale.x;
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Reading back the first receiver's scale means a drag below 0.3 starts again from 0.3,
        // because receivers never show a smaller scale.
        sheetScale = bedCharacterReceivers[0].bedSheetTransform.localScale.x;

        // Each pixel of horizontal movement adds 0.005, so a 100-pixel drag to the right adds 0.5
        // and a drag to the left shrinks the sheet.
        sheetScale = Mathf.Clamp(sheetScale + eventData.delta.x * 0.005f, 0f, 1f);

        foreach (BedCharacterReceiver bedCharacterReceiver in bedCharacterReceivers)
        {
            bedCharacterReceiver.UpdateSheetSize(sheetScale);
        }
    }

    private void Start()
    {
        sheetScale = bedCharacterReceivers[0].bedSheetTransform.localScale.x;
    }

}
