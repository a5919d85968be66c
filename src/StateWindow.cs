/// <summary>
/// The windows of the interface; MainWindow, first, is the zero value of the enum.
/// </summary>
public enum StateWindow {
    MainWindow, StartWindow, StartWindowUse, StartWindowBuy, WndTutorialStep1, GameWindow, PauseWindow,
    CrashWindow, Settings, CashWindow, WndNeedCash, BuySkinPlayer, BuyLifeBonus, BuyTimeBonus,
    BuyForceMoveBonus, AdsWindow
}
