/*
 * Shows the screen matching the stored plate's number and turns every screen off on release or
 * start.
 */
using UnityEngine;

public class MicroscopeStorage : MonoBehaviour, IStorageEvent
{
    public GameObject microscopeScreen1;
    public GameObject microscopeScreen2;
    public GameObject microscopeScreen3;

    #region IStorageEvent

    void IStorageEvent.OnReleasedInteractable(Interactable interactable)
    {
        SetScreensOff();
    }

    void IStorageEvent.OnStoredInteractable(Interactable interactable, bool isStart)
    {
        // Clearing first means only one screen is on at a time.
        SetScreensOff();

        MicroscopePlate plate = interactable.GetComponent<MicroscopePlate>();

        // A missing plate, or a number other than 0, 1 or 2, leaves all screens off.
        if (plate != null)
        {
            if (plate.numPlate == 0) { microscopeScreen1.SetActive(true); }
            else if (plate.numPlate == 1) { microscopeScreen2.SetActive(true); }
            else if (plate.numPlate == 2) { microscopeScreen3.SetActive(true); }
        }
    }

    #endregion

    void SetScreensOff()
    {
        microscopeScreen1.SetActive(false);
        microscopeScreen2.SetActive(false);
        microscopeScreen3.SetActive(false);
    }

    void Start()
    {
        SetScreensOff();
    }
}
