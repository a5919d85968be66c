public enum MoveCamera {
    Game, GameInstant, MainMenu, MainMenuInstant, StartMenu, StartMenuInstant, StartPlayerMove,
    StopPlayerMove, Pause, Continue
}
