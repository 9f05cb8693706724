/*
 * Runs one centrifuge cycle each time an item is stored. The storage colliders are disabled, the
 * lid shuts, the spinner turns, and the lid reopens before the colliders are re-enabled. Each
 * tween's OnComplete starts the next step, so the order is fixed: close, spin, open, unlock.
 */
using UnityEngine;
using DG.Tweening;

public class LabCentrifugeStorage : MonoBehaviour, IStorageEvent
{
    public GameObject storages;
    public Transform centrifugeTop;
    public Transform centrifugeSpinner;

    bool isOpen;

    #region IStorageEvent

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        isOpen = false;
        // Disabling every collider under storages stops items being taken or added while the cycle
        // runs.
        SetCollidersActive(isOpen);

        CloseCentrifugeAndAnimate();
    }

    #endregion

    void SetCollidersActive(bool isActive)
    {
        Collider[] colliders = storages.GetComponentsInChildren<Collider>();

        foreach (Collider col in colliders)
        {
            col.enabled = isActive;
        }
    }

    void CloseCentrifugeAndAnimate()
    {
        // Closing to 0 degrees over 0.3 s; the spin starts only after this finishes.
        centrifugeTop.DOLocalRotate(new Vector3(0, 0, 0), 0.3f).SetEase(Ease.InBack).OnComplete(RotateCentrifuge);
    }

    void RotateCentrifuge()
    {
        // 2160 degrees added to the current angle is six full turns in 2 seconds.
        centrifugeSpinner.DOLocalRotate(new Vector3(0, 2160, 0), 2, RotateMode.LocalAxisAdd).OnComplete(OpenCentrifuge);
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.centrifugeSpin);
    }

    void OpenCentrifuge()
    {
        centrifugeTop.DOLocalRotate(new Vector3(45, 0, 0), 0.3f).SetEase(Ease.OutBack).OnComplete(AfterCentrifugeOpened);
        GameManager.instance.soundKit.PlayClip(SceneSound.instance.centrifugeOpen);
    }

    void AfterCentrifugeOpened()
    {
        isOpen = true;
        SetCollidersActive(isOpen);
    }

    void Start()
    {
        // Starts with the lid open at 45 degrees, matching OpenCentrifuge, with slots usable.
        centrifugeTop.localRotation = Quaternion.Euler(new Vector3(45, 0, 0));
        isOpen = true;
        SetCollidersActive(isOpen);
    }
}
