/*
 * Tilts vetFoodView to -45° on Z and shows kibble particles for 1 s when ShowDispenseAnimation is
 * called, then tilts it back. It clears isShowingAnimation 3.5 s later, or at once when the touch
 * ends. delayedEnd holds the one pending delayed call, and it is killed before a new one is set so
 * a stale callback cannot fire.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class KibbleDispenser : TouchEvent
{
    public Transform vetFoodView;
    public GameObject kibblesParticles;

    private Tween delayedEnd;

    /// <summary>
    /// Read by VetPlateKibbleReceiver to avoid restarting the pour; without a touch end it stays
    /// true for 1 + 3.5 = 4.5 s.
    /// </summary>
    public bool isShowingAnimation { get; set; }

    public void ShowDispenseAnimation()
    {
        isShowingAnimation = true;

        vetFoodView.DOLocalRotate(new Vector3(0f, 0f, -45f), 0.1f);
        kibblesParticles.SetActive(true);

        if (delayedEnd != null)
            delayedEnd.Kill(false);

        delayedEnd = DOVirtual.DelayedCall(1f, AfterDispenseAnimation);
    }

    private void AfterDispenseAnimation()
    {
        vetFoodView.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f);
        kibblesParticles.SetActive(false);

        if (delayedEnd != null)
            delayedEnd.Kill(false);

        // delay if new animation is started before animation was finished
        delayedEnd = DOVirtual.DelayedCall(3.5f, EndDispenseAnimation);

    }

    public override bool OnTouchEnded(PointerEventData eventData = null)
    {
        EndDispenseAnimation();
        // Ending the touch resets the dispenser right away and reports no handled reaction.
        return false;
    }

    private void EndDispenseAnimation()
    {
        // kill animation if logic wants to end
        if (delayedEnd != null)
            delayedEnd.Kill(false);

        // kill animation if delayed end wants to end
        vetFoodView.DOKill();
        // DOKill stops any running tilt tween before the rotation is snapped back to rest.
        vetFoodView.localRotation = Quaternion.identity;

        kibblesParticles.SetActive(false);
        isShowingAnimation = false;
    }
}
