/// <summary>
/// Popup kinds; TextPopup shows a +N counter for TakeCash and TutorialTakeCircle, and fixed texts
/// for the others.
/// </summary>
public enum StatePopup {
    Bonus, Record, BonusForceMove, TurnInternet, Wait, ErrorAppodeal, TakeCash, TutorialTakeCircle,
    TutorialStep1_Take15Circle, TutorialStep1_CompleteStep
}
