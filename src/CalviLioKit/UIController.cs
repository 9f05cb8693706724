// The maker's kit (CalviLioKit), written for this project from its callers.
using CalviLioKit;
using UnityStandardAssets.ImageEffects;

public class UIController : CalviLioKit.Singleton<UIController> {

    public ParentalGate parentalGate;

    // Disabled until a screen over the game (the parental gate) needs it.
    public BlurOptimized cameraBlur { get; private set; }

    public void AddCameraBlur(BlurOptimized blur) {
        cameraBlur = blur;

        if (cameraBlur != null) {
            cameraBlur.enabled = false;
        }
    }
}
