// The maker's kit (CalviLioKit), written for this project from its callers.
using System;
using CalviLioKit;
using UnityEngine;

public class GameManager : CalviLioKit.Singleton<GameManager> {

    public AppDefinition appDefinition = new AppDefinition();

    [Header("Introduction")]
    public float introductionDuration = 6f;

    public SoundKit soundKit { get; private set; }
    public StoreKit storeKit { get; private set; }
    public AnalyticsKit analyticsKit { get; private set; }

    public GameState gameState { get; private set; }
    public event Action gameStateChanged;

    // The title's Play button: the introduction, then play.
    public void PlayGame() {
        SetGameState(GameState.Intro);
        Invoke("StartPlaying", introductionDuration);
    }

    void StartPlaying() {
        SetGameState(GameState.Playing);
    }

    // The title: at launch, and whenever the player goes back to it.
    public void ShowGameTitle() {
        CancelInvoke("StartPlaying");
        SetGameState(GameState.GameTitle);
    }

    void Start() {
        ShowGameTitle();
    }

    void Awake() {
        soundKit = new SoundKit(gameObject);
        storeKit = new StoreKit(appDefinition);
        analyticsKit = new AnalyticsKit();
    }

    void SetGameState(GameState newGameState) {
        gameState = newGameState;

        if (gameStateChanged != null) {
            gameStateChanged();
        }
    }
}
