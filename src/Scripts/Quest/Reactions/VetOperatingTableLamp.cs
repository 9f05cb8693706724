/*
 * Each feedback action toggles isLampFolded and animates two arms and the lamp head over 0.5 s.
 * When the flag turns true the light goes on, the arms move to -70° and -80° on Z and the head
 * tilts -20° on X. When it turns false the light goes off, the arms return to -20° and -130° and
 * the head returns to zero. side mirrors the arm angles for a lamp on the other side of the table.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class VetOperatingTableLamp : MonoBehaviour, IFeedbackAction
{
    public Transform operatingTableLampArm1;
    public Transform operatingTableLampArm2;
    public Transform operatingTableLamp;

    public GameObject operatingTableLampLight;

    /// <summary>
    /// 0 uses the negative arm angles; any other value uses the same angles with a positive sign.
    /// </summary>
    public int side;

    /// <summary>
    /// Starts false, so the first tap sets it true and switches the light on.
    /// </summary>
    private bool isLampFolded;

    public void PlayFeedbackAction(PointerEventData eventData)
    {
        isLampFolded = !isLampFolded;

        if (side == 0)
        {
            if (isLampFolded)
            {
                operatingTableLampLight.SetActive(true);

                operatingTableLampArm1.DOLocalRotate(new Vector3(0f, 0f, -70f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLampArm2.DOLocalRotate(new Vector3(0f, 0f, -80f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLamp.DOLocalRotate(new Vector3(-20f, 0f, 0f), 0.5f); ;
            }
            else
            {
                operatingTableLampLight.SetActive(false);
                
                operatingTableLampArm1.DOLocalRotate(new Vector3(0f, 0f, -20f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLampArm2.DOLocalRotate(new Vector3(0f, 0f, -130f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLamp.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            // Example with side 1: the first tap moves the arms to 70° and 80°, and the second tap
            // moves them to 20° and 130°.
            if (isLampFolded)
            {
                operatingTableLampLight.SetActive(true);

                operatingTableLampArm1.DOLocalRotate(new Vector3(0f, 0f, 70f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLampArm2.DOLocalRotate(new Vector3(0f, 0f, 80f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLamp.DOLocalRotate(new Vector3(-20f, 0f, 0f), 0.5f); ;
            }
            else
            {
                operatingTableLampLight.SetActive(false);

                operatingTableLampArm1.DOLocalRotate(new Vector3(0f, 0f, 20f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLampArm2.DOLocalRotate(new Vector3(0f, 0f, 130f), 0.5f).SetEase(Ease.OutBack);
                operatingTableLamp.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutBack);
            }
        }
    }
}
