/// <summary>
/// Label kinds; None, first, is zero and so the value an unset field holds.
/// </summary>
public enum TypeLabel {
    None, Cash, ScoreRecord, ScoreCurrent, BonusSlowTime, BonusRevertLife, BonusForceMove,
    TutorialCounterLabel, NameCurrentSkin
}
