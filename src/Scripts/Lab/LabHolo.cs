/*
 * Toggles a hologram between shown and tucked away on each feedback action. Showing scales it to
 * full size and raises it to local y 0; hiding shrinks it to 0.7 and drops it to y -1.2.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class LabHolo : MonoBehaviour, IFeedbackAction
{
    public Transform holo;

    /// <summary>
    /// Starts true, so the first action hides the hologram.
    /// </summary>
    bool isShowingScreen = true;

    #region IFeedbackAction

    void IFeedbackAction.PlayFeedbackAction(PointerEventData eventData)
    {
        isShowingScreen = !isShowingScreen;

        if (isShowingScreen)
        {
            holo.DOScale(Vector3.one, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
            holo.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutExpo);
        }
        else
        {
            holo.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.3f).SetEase(Ease.InBack);
            holo.DOLocalMoveY(-1.2f, 0.3f).SetEase(Ease.InBack);
        }
    }

    #endregion
}
