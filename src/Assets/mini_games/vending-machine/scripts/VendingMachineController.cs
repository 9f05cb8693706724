/*
 * Runs the vending machine's dispense cycle: a tap takes one bottle from the pool, hides it in the
 * pool view and drops a look-alike bottle into the tray. The fields isBottleWaiting, tapDetector
 * and poolTouchDetector act as the cycle's state, so only one bottle can be served at a time. The
 * pool view calls OnBottleRemoved when the served bottle leaves the pool, which makes the machine
 * tappable again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CalviLioKit;
using DG.Tweening;

public class VendingMachineController : MonoBehaviour, IPointerClickHandler
{
    public VendingMachineBottleView rotatedBottleView;
    public InteractablesPool pool;
    public VendingMachinePoolView poolView;
    public Collider poolTouchDetector;
    public Collider tapDetector;

    /// <summary>
    /// True from the tap until OnBottleRemoved. The pool view reads it to hide the bottle that is
    /// being served.
    /// </summary>
    public bool isBottleWaiting { get; private set; }

    /// <summary>
    /// Called by the pool view when an interactable leaves the pool. It hides the tray bottle,
    /// allows taps again and turns off touches on the pool.
    /// </summary>
    public void OnBottleRemoved()
    {
        rotatedBottleView.gameObject.SetActive(false);
        isBottleWaiting = false;
        tapDetector.enabled = true;
        poolTouchDetector.enabled = false;
    }

    private void SetupBottle()
    {
        // Puts the bottle back at its start height on every serve, so the drop to y 0.44 plays
        // again.
        rotatedBottleView.transform.localPosition = new Vector3(0.29f, 1f, -0.85f);
        rotatedBottleView.gameObject.SetActive(true);
        // Copies the drink type of the last pool entry, the same entry the pool view stops
        // showing.
        rotatedBottleView.SetView(pool.GetReferenceFromPool(pool.GetPoolChildCount() - 1).GetComponent<VendingMachineBottleInteractable>().drinkType);
        // Touches on the pool are turned on only when the bounce has finished.
        rotatedBottleView.transform.DOLocalMoveY(0.44f, 0.6f).SetEase(Ease.OutBounce).SetDelay(0.1f).OnStart(PlayVendingMachineSound).OnComplete(EnablePoolTouchDetector);
    }

    private void PlayVendingMachineSound()
    {
        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.vendingMachineServed);
    }

    private void EnablePoolTouchDetector()
    {
        poolTouchDetector.enabled = true;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (isBottleWaiting)
            return;
        // With an empty pool there is nothing to serve, and the tap is ignored.
        if (pool.GetPoolChildCount() <= 0)
            return;

        // Set before UpdateView, which subtracts the waiting bottle from the count it shows.
        isBottleWaiting = true;
        tapDetector.enabled = false;

        // A delta of 1 makes the pool view play dust at the slot that has just emptied.
        poolView.UpdateView(1);
        SetupBottle();

        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.OnTapSound);
    }

    private void Start()
    {
        tapDetector.enabled = true;
        poolTouchDetector.enabled = false;
        rotatedBottleView.gameObject.SetActive(false);
    }

}
