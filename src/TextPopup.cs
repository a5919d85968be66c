/*
 * Drives one popup label. For most StatePopup kinds, Set writes a fixed message. For TakeCash and
 * TutorialTakeCircle it shows a counter instead, which SetIncremetCash and
 * SetIncremetTutorialCircle raise by one and GetValue reads. The static strings are shared by
 * every popup and are read at the moment Set runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Всплывающий текст: сообщение по состоянию или счетчик собранных монет и кругов вида +N
/// </summary>
public class TextPopup : MonoBehaviour {
    public static string strBonus;
    public static string strRecord;
    public static string strBonusForceMove;
    public static string strTurnInternet;
    public static string strWaitReward;
    public static string strErrorAppodeal;
    public static string strTutorialStep1_Take15Circle;
    public static string strTutorialStep1_Complete;

    public CanvasGroup cg;
    public Text text;
    public Sequence seq;

    private int value;

    public void Set(StatePopup statePopup) {
        // Zeroed on every Set, so a new popup's counter starts over, whatever it showed before.
        value = 0;
        switch (statePopup) {
            case StatePopup.Bonus: text.text = strBonus; break;
            case StatePopup.Record: text.text = strRecord; break;
            case StatePopup.BonusForceMove: text.text = strBonusForceMove; break;
            case StatePopup.TurnInternet: text.text = strTurnInternet; break;
            case StatePopup.Wait: text.text = strWaitReward; break;
            case StatePopup.ErrorAppodeal: text.text = strErrorAppodeal; break;
            case StatePopup.TutorialStep1_Take15Circle: text.text = strTutorialStep1_Take15Circle; break;
            case StatePopup.TutorialStep1_CompleteStep: text.text = strTutorialStep1_Complete; break;
            default: ShowValue(); break;
        }
    }

    /// <summary>
    /// Shares the one counter with SetIncremetTutorialCircle: after Set(StatePopup.TakeCash), two
    /// calls show +1, then +2.
    /// </summary>
    public void SetIncremetCash() {
        value++;
        ShowValue();
    }

    public void SetIncremetTutorialCircle() {
        value++;
        ShowValue();
    }

    public int GetValue() {
        return value;
    }

    void ShowValue() {
        text.text = "+" + value;
    }
}
