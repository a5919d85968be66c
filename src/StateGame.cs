/// <summary>
/// Game-flow states; MainMenuInstance, first, is the value an unset field holds.
/// </summary>
public enum StateGame {
    MainMenuInstance, MainMenu, StartMenuInstance, StartMenu, TutorialStep1,
    GameNewInstance, GameNew, GameContinue, Pause, ADS,
    DieDo, DieRevertLife, DieRevertLifeStart_stepfinal, Crash
}
