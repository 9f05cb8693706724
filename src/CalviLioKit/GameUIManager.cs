// The maker's kit (CalviLioKit), written for this project from its callers.
using CalviLioKit;
using UnityEngine;

/// <summary>
/// Singleton that holds the canvas's UI pieces. Most of its methods only toggle one GameObject, so
/// the matching field must be set before they are called.
/// </summary>
public class GameUIManager : CalviLioKit.Singleton<GameUIManager> {

    [Header("Locations")]
    public LocationNavigationController[] freeLocations;
    public BackLocationButtonTap backLocationButton;

    [Space(12)] [Header("Full Version")]
    public LockFullVersion lockFullVersion;
    public BuyFullVersionController buyFullVersion;

    [Space(12)] [Header("Characters")]
    public CharacterSelectionDock characterSelectionDock;

    [Space(12)] [Header("Intro And Title")]
    public GameObject gameIntroBars;
    public GameObject gameTitle;

    public void ShowBackLocationButton() {
        backLocationButton.gameObject.SetActive(true);
    }

    public void HideBackLocationButton() {
        backLocationButton.gameObject.SetActive(false);
    }

    public void ShowGameIntroBars() {
        gameIntroBars.SetActive(true);
    }

    public void HideGameIntroBars() {
        gameIntroBars.SetActive(false);
    }

    /// <summary>
    /// Both the controller's object and its screen group are activated before the controller is
    /// asked to show its screen.
    /// </summary>
    public void ShowBuyScreen() {
        buyFullVersion.gameObject.SetActive(true);
        buyFullVersion.fullVersionScreenGroup.gameObject.SetActive(true);
        buyFullVersion.ShowBuyFullVersionScreen();
    }

    /// <summary>
    /// Unlike ShowBuyScreen, nothing is deactivated here. Hiding is left entirely to the
    /// controller's own method.
    /// </summary>
    public void HideBuyScreen() {
        buyFullVersion.HideBuyFullVersionScreen();
    }

    /// <summary>
    /// The title is only ever hidden by this class; nothing in it shows the title again.
    /// </summary>
    public void HideGameTitle() {
        gameTitle.SetActive(false);
    }
}
