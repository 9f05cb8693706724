/*
 * Swaps a container between its full and empty views. Depletion shows the empty view with a short
 * squash-back animation, while refill, disposal and Awake return to the full view.
 */
using UnityEngine;
using DG.Tweening;

public class SwitchViewOnDrinkDepleted : MonoBehaviour, IDrinkPropertyEvent, IDisposableEvent
{
    public GameObject viewOnDrinkFull;
    public GameObject viewOnDrinkDepleted;


    void IDisposableEvent.OnDisposeStart()
    {
        viewOnDrinkFull.SetActive(true);
        viewOnDrinkDepleted.SetActive(false);
    }

    void IDisposableEvent.OnDisposeEnd()
    {
        
    }

    void IDrinkPropertyEvent.OnDrinkDepleted()
    {
        viewOnDrinkFull.SetActive(false);
        viewOnDrinkDepleted.SetActive(true);

        // The empty view starts stretched to twice its height and eases back to normal over 0.2 s,
        // overshooting slightly.
        viewOnDrinkDepleted.transform.localScale = new Vector3(1, 2, 1);
        viewOnDrinkDepleted.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
    }

    void IDrinkPropertyEvent.OnDrinkRefill()
    {
        viewOnDrinkFull.SetActive(true);
        viewOnDrinkDepleted.SetActive(false);
    }

    private void Awake()
    {
        viewOnDrinkFull.SetActive(true);
        viewOnDrinkDepleted.SetActive(false);
    }
}
