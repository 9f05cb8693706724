/*
 * Scene singleton that ties the GameManager's state changes and store purchases to the scene. It
 * enables touch raycasting only while playing, shows the title or the introduction in their
 * states, and hides the buy screen and full-version lock after a purchase. Start subscribes to
 * both events and then applies the current state once.
 */
using CalviLioKit;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class GameDelegate : Singleton<GameDelegate>
{
    public GameTitleController GameTitle;
    public PhysicsRaycaster touchRaycaster;
    public Physics2DRaycaster touchRaycaster2D;
    public BlurOptimized mainCamera;
    public CharacterSelectionDock characterSelectionDock;

    // Messages
    public const int kMessageLocationChanged = 50001;
    public const int kMessageLocationFinishedTransition = 50002;

    private Introduction introduction;
    public bool allowDrag = true;

    public void PlayGame()
    {
        Singleton<GameManager>.instance.soundKit.PlayClip(Singleton<SceneSound>.instance.GenericButton, SoundKitChannel.SFX_CHANNEL);
    }

    public void OnGameStartedAfterIntroduction()
    {

    }

    public void OnBuyFullVersionButtonTap()
    {
        Singleton<GameManager>.instance.storeKit.AskToBuy();
    }

    /// <summary>
    /// Runs on the store kit's purchase-success event and also tells the character selection dock
    /// about the purchase.
    /// </summary>
    private void OnUserBoughtFullVersion()
    {
        Singleton<GameUIManager>.instance.HideBuyScreen();
        Singleton<GameUIManager>.instance.lockFullVersion.HideLockFullVersion();
        characterSelectionDock.OnUserBoughtFullVersion();
    }

    private void OnGameStateChanged()
    {
        // Both raycasters are switched together; only Playing enables them, AppStart, Intro,
        // GameTitle and Paused disable them, and any other state leaves them unchanged.
        switch (Singleton<GameManager>.instance.gameState)
        {
            case GameState.AppStart:
                touchRaycaster.enabled = false;
                touchRaycaster2D.enabled = false;
                break;
            case GameState.Intro:
                touchRaycaster.enabled = false;
                touchRaycaster2D.enabled = false;
                // Intro hides the title before starting the introduction fetched in Start.
                GameTitle.gameObject.SetActive(false);

                introduction.ShowIntroduction();
                break;
            case GameState.GameTitle:
                touchRaycaster.enabled = false;
                touchRaycaster2D.enabled = false;
                GameTitle.Show();
                break;
            case GameState.Playing:
                GameTitle.gameObject.SetActive(false);
                touchRaycaster.enabled = true;
                touchRaycaster2D.enabled = true;
                Singleton<GameUIManager>.instance.HideGameTitle();
                break;
            case GameState.Paused:
                touchRaycaster.enabled = false;
                touchRaycaster2D.enabled = false;
                break;
            default:
                break;
        }
    }

    void Awake()
    {
    }

    void Start()
    {
        Singleton<UIController>.instance.AddCameraBlur(mainCamera);
        Singleton<GameManager>.instance.gameStateChanged += OnGameStateChanged;
        Singleton<GameManager>.instance.storeKit.onStorePurchaseSuccess += OnUserBoughtFullVersion;

        GameTitle.gameObject.SetActive(false);

        // Fetched before the call below because the Intro case uses it.
        introduction = GetComponent<Introduction>();

        // Applies the state already current at Start, since the subscription above only reports
        // later changes.
        OnGameStateChanged();
    }
}
