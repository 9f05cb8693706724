// The maker's kit (CalviLioKit), written for this project from its callers.
public enum GameState {
    AppStart,
    Intro,
    GameTitle,
    Starting,
    Playing,
    Paused,
    Ending
}
