using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Основной класс отвечает за гуй, включая игровой;
/// </summary>
public class GUIManager : MonoBehaviour {

    /// <summary>
    /// Камера настроек; 
    /// </summary>
    [SerializeField] private GameObject cameraOptions;
    /// <summary>
    /// Мгновенный серый бэкграунт;
    /// </summary>
    [SerializeField] private GameObject BackGround_GreyHard;
    /// <summary>
    /// Серый бэкграунт с эффектом проявления;
    /// </summary>
    [SerializeField] private GameObject BackGround_Grey;
    /// <summary>
    /// Желтый бэкграунд с эффектом проявления;
    /// </summary>
    [SerializeField] private GameObject BackGround_Yellow;
    /// <summary>
    /// Анимация черного экрана;
    /// </summary>
    [SerializeField] private CanvasGroup BlackScreen;
    /// <summary>
    /// Содержание игрового окна;
    /// </summary>
    [SerializeField] private CanvasGroup WndGame_cg;
    /// <summary>
    /// Содержание окна паузы;
    /// </summary>
    [SerializeField] private CanvasGroup WndPause_ScoreCurrentRecord;
    /// <summary>
    /// Содержание статистики и кнопок проигрыша;
    /// </summary>
    [SerializeField] private CanvasGroup WndDead_cg;
    /// <summary>
    /// текст для рандомного смайла при проигрыше;
    /// </summary>
    [SerializeField] private Text WndDead_textFly;
    /// <summary>
    /// смайл при проигрыше;
    /// </summary>
    [SerializeField] private Image WndDead_pic;
    /// <summary>
    /// Содержимое подтверждающего окна;
    /// </summary>
    [SerializeField] private CanvasGroup WndAsk_cg;
    /// <summary>
    /// Текст запроса в подтверждающем окне;
    /// </summary>
    [SerializeField] private Text WndAsk_text;
    /// <summary>
    /// Стоимость в подтверждающем окне;
    /// </summary>
    [SerializeField] private Text WndAsk_value;
    /// <summary>
    /// Содержимое окна настроек;
    /// </summary>
    [SerializeField] private CanvasGroup WndSetting_cg;
    /// <summary>
    /// Окно настроек;
    /// </summary>
    [SerializeField] private WndSettings wndSettings;
    /// <summary>
    /// Точка к которой будут привязаны индикаторы всплывающего текста;
    /// </summary>
    [SerializeField] private Transform textPopupNode;
    /// <summary>
    /// иконка в верхней части крана отображающий активность бонуса "движение без суперсил";
    /// </summary>
    [SerializeField] private Image imageFilleIconForceMove;
    /// <summary>
    /// фоновая иконка в верхней части крана отображающий активность бонуса "движение без суперсил";
    /// </summary>
    [SerializeField] private Image imageAccessIconForceMove;
    /// <summary>
    /// иконка в верхней части экрана отображающий активность бонуса "замедление";
    /// </summary>
    [SerializeField] private Image imageFillIconTimeSlow;
    /// <summary>
    /// кнопка бонуса "замедление"
    /// </summary>
    public ButtonUpDown buttonBonusTimeSlow;

    /// <summary>
    /// Событие нажатия на элемент GUI с предыдущим и текущим состоянием окна
    /// </summary>
    public event System.Action<GUI_Item, WindowState, WindowState> onEventItem;

    /// <summary>
    /// Включение или выключение обводки в верхнем левом углу, на активном бонусе без суперспособностей;
    /// </summary>
    /// <value><c>true</c> if this instance is active icon force move; otherwise, <c>false</c>.</value>
    public bool IsActiveIconForceMove
    {
        set
        {
            imageAccessIconForceMove.enabled = value;
        }
    }

    /// <summary>
    /// флаг проигрывания анимации иконки бонуса перемещения без суперсил
    /// </summary>
    private bool isPlayAnimationIconForceMove = false;

    private Sequence seq;

    public void StartAnimationIconForceMove(float time)
    {
        // Kill before rebuilding, so a restart cuts short the running fill and its end callback;
        // otherwise the old callback would hide the icon partway through the new countdown.
        seq.Kill();
        seq = DOTween.Sequence();

        imageFilleIconForceMove.enabled = true;
        isPlayAnimationIconForceMove = true;
        imageFilleIconForceMove.fillAmount = 1f;
        // The fill drains from full to empty over the given time; a time of 3 empties it at one
        // third per second.
        seq.Append(imageFilleIconForceMove.DOFillAmount(0f, time));
        // The icon is hidden and the flag cleared only when the drain has run to the end; a killed
        // sequence never reaches this.
        seq.AppendCallback(() =>
        {
            imageFilleIconForceMove.enabled = false;
            isPlayAnimationIconForceMove = false;
        });
    }

    /// <summary>
    /// Break the animation icon force move.
    /// </summary>
    public void BreakAnimationIconForceMove()
    {
        // Killing drops the pending end callback, so the icon and flag are reset here by hand
        // instead.
        seq.Kill();

        imageFilleIconForceMove.enabled = false;
        isPlayAnimationIconForceMove = false;
        // The fill is left full so the next start begins from a full icon.
        imageFilleIconForceMove.fillAmount = 1f;
    }


    /// <summary>
    /// установка иконки бонуса "замедления"
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetFillIconTimeSlow(float value)
    {
        // The icon empties as the value grows: 0.25 shows three quarters, and values outside 0..1
        // are clamped first.
        imageFillIconTimeSlow.fillAmount = 1f - Mathf.Clamp01(value);
    }

    /// <summary>
    /// показ и печать индикации востребования бонуса
    /// </summary>
    void ShowPopupNeedBonus()
    {


        StartTextPopup(StatePopup.Bonus);
    }

    /// <summary>
    /// флаг запущенности анимации всплывающего текста
    /// </summary>
    private bool isPlayTextPopup;
    /// <summary>
    /// Смещение позиции анимации всплывающего текста
    /// </summary>
    const float OFFSET_TARGET_POSITION_FOR_TEXT_POPUP = 320;
    /// <summary>
    /// Создание и анимация всплывающего текста для вкладки "Игровая"
    /// </summary>
    /// <param name="statePopup">Состояние всплывающего текста</param>
    public void StartTextPopupCustomTime(StatePopup statePopup)
    {
        //если анимация не запущенна то играем анимацию
        if (!isPlayTextPopup)
        {
            // While this flag is set, every further request is dropped, not queued; it is cleared
            // by EndTextPopupCustomTime or by the end callback of StartTextPopup.
            isPlayTextPopup = true;

            // A popup left from an earlier run is destroyed before a new prefab is taken, so only
            // one stays under the node.
            if (goStatePopup != null)
            {
                Destroy(goStatePopup);
            }

            goStatePopup = Singleton<ItemManager>.Instance.GetGUIPrefabTextPopup();

            //задаем его узловуюю точку и сбрасываем трансформацию до стартовой
            goStatePopup.transform.SetParent(textPopupNode);
            // The popup starts at the node origin and rises to 320 on the local Y axis.
            goStatePopup.transform.localPosition = Vector2.zero;
            goStatePopup.transform.localScale = Vector2.one;

            //получаем ссылку на компонет и передаем ему состояние текста
            popupStatePopup = goStatePopup.GetComponent<TextPopup>();
            popupStatePopup.Set(statePopup);

            //убиваем старую анимацию, запускаем новую, проигрываем и ставим на колбэк, уничтожения созданного 
            //всплывающего текста и переход к следующему тексту
            seqStatePopup.Kill();
            // Unlike StartTextPopup, this sequence has no fade out and no end callback, so the
            // popup stays visible until EndTextPopupCustomTime is called.
            seqStatePopup = DOTween.Sequence();
            seqStatePopup.Append(goStatePopup.transform.DOLocalMoveY(OFFSET_TARGET_POSITION_FOR_TEXT_POPUP, 0.6f).SetEase(Ease.Linear));
            // The fade in is inserted at time 0, so it runs alongside the 0.6 s rise.
            seqStatePopup.Insert(0f, DOTween.Sequence().Append(popupStatePopup.cg.DOFade(1f, 0.6f).SetEase(Ease.Linear)));
        }
    }

    /// <summary>
    /// Последний вызванный срабатывающий всплывающий текст
    /// </summary>
    private GameObject goStatePopup;
    /// <summary>
    /// Компонент текста всплывающего текста
    /// </summary>
    private TextPopup popupStatePopup;

    private Sequence seqStatePopup;
    public Tween EndTextPopupCustomTime()
    {

        // With no popup on screen there is nothing to fade, so the flag is cleared at once.
        if (goStatePopup == null)
        {
            isPlayTextPopup = false;
            seqStatePopup.Kill();
        }
        else
        {
            seqStatePopup.Kill();

            seqStatePopup = DOTween.Sequence();
            // The fade is skipped when the component is missing; the callback still destroys the
            // object and clears the flag.
            if (popupStatePopup != null)
            {
                seqStatePopup.Append(popupStatePopup.cg.DOFade(0f, 0.4f).SetEase(Ease.Linear));
            }
            // The flag is cleared only after the fade, so a new popup cannot start while this one
            // is still fading.
            seqStatePopup.AppendCallback(() =>
            {
                Destroy(goStatePopup);
                popupStatePopup = null;
                isPlayTextPopup = false;
            });
        }


        // The returned tween lets the caller wait for the fade before going on.
        return this.seqStatePopup;
    }

    /// <summary>
    /// Убирает всплывающий текст с экрана
    /// </summary>
    public void NotionOff()
    {
        EndTextPopupCustomTime();
    }

    /// <summary>
    /// Создание и анимация всплывающего текста для вкладки "Игровая"
    /// </summary>
    /// <param name="statePopup">Состояние всплывающего текста</param>
    private void StartTextPopup(StatePopup statePopup)
    {
        //время для плавного скрытия/появления;
        float timeAction = 1.5f;

        //если анимация не запущенна то играем анимацию
        if (!isPlayTextPopup)
        {
            // Requests made while a popup plays are dropped, not queued, so a second message sent
            // right after the first is lost.
            isPlayTextPopup = true;

            if (goStatePopup != null)
            {
                Destroy(goStatePopup);
            }

            goStatePopup = Singleton<ItemManager>.Instance.GetGUIPrefabTextPopup();

            //задаем его узловуюю точку и сбрасываем трансформацию до стартовой
            goStatePopup.transform.SetParent(textPopupNode);
            goStatePopup.transform.localPosition = Vector2.zero;
            goStatePopup.transform.localScale = Vector2.one;


            //получаем ссылку на компонет и передаем ему состояние текста
            TextPopup textPopup = goStatePopup.GetComponent<TextPopup>();
            textPopup.Set(statePopup);

            //убиваем старую анимацию, запускаем новую, проигрываем и ставим на колбэк, уничтожения созданного 
            //всплывающего текста и переход к следующему тексту
            seqStatePopup.Kill();
            seqStatePopup = DOTween.Sequence();
            seqStatePopup.Append(goStatePopup.transform.DOLocalMoveY(OFFSET_TARGET_POSITION_FOR_TEXT_POPUP, 0.6f).SetEase(Ease.Linear));
            // Fade in 0.6 s, hold 1.5 s, then fade out 0.4 s, all starting at time 0 alongside the
            // 0.6 s rise. The whole sequence lasts 2.5 s before the callback runs.
            seqStatePopup.Insert(0f, DOTween.Sequence().Append(DOTween.Sequence().Append(textPopup.cg.DOFade(1f, 0.6f).SetEase(Ease.Linear)).AppendInterval(timeAction).Append(textPopup.cg.DOFade(0f, 0.4f).SetEase(Ease.Linear))));
            // The object is destroyed and the flag cleared only at the end, so the next popup
            // waits the full 2.5 s.
            seqStatePopup.AppendCallback(() =>
            {
                Destroy(goStatePopup);
                isPlayTextPopup = false;
            });
        }
    }

    /// <summary>
    /// Метод задает видимость имиджа "Реклама" возле бонуса на вкладке "Игровая"
    /// </summary>
    bool IsShowIndicationADSLifeBonus
    {
        set
        {
            // The object is switched only on a real change, so repeated calls with the same value
            // do nothing.
            if (value != isShowIndicationADSLifeBonus)
            {
                isShowIndicationADSLifeBonus = value;
                GOIndicationADSLifeBonus.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Метод задает видимость имиджа "Реклама" возле бонуса на вкладке "Игровая"
    /// </summary>
    bool IsShowIndicationADSTimeSlow
    {
        set
        {
            if (value != isShowIndicationADSTimeSlow)
            {
                // Only the cached flag changes here; no object is switched.
                isShowIndicationADSTimeSlow = value;
            }
        }
    }

    /// <summary>
    /// Метод принудительно забирает все монаты не дожидаясь окончания предыдущих анимации
    /// </summary>
    public void TakeAllCircleTutorial()
    {
        //убиваем анимацию хранилища монет и сбрасываем флаг
        seqStoreCircle.Kill();
        // The pending timer that would call TakeCircleTutorial is killed, so the next
        // StoreCircleTutorial starts a fresh counter.
        isStoreTakeCircleTutorial = false;

        seqLlabelCircleTutorialTOtal.Kill();
        // The label is snapped back to normal scale because its pulse animation was killed
        // partway.
        labelCircleTutorialTotal.localScale = Vector3.one;

        //если моент еще не занесены на кошелек
        while (circleTutorialStack.Count > 0)
        {
            //убиваем его анимацию
            circleTutorialStack.First().seq.Kill();
            //и вызываем метод его занесения в кошелек
            CompleteTakecircleTutorial(circleTutorialStack.First());
        }
    }

    /// <summary>
    /// Метод принудительно забирает все монаты не дожидаясь окончания предыдущих анимации
    /// </summary>
    public void TakeAllMoney()
    {
        //убиваем анимацию хранилища монет и сбрасываем флаг
        seqStoreMoney.Kill();
        // The pending timer that would call TakeMoney is killed, so the next StoreMoney creates a
        // new counter.
        isStoreTakeMoney = false;

        seqLlabelCashTotal.Kill();
        // The label is snapped back to normal scale because its pulse animation was killed
        // partway.
        labelCashTotal.localScale = Vector3.one;

        //если моент еще не занесены на кошелек
        while (cashStack.Count > 0)
        {
            //убиваем его анимацию
            cashStack.First().seq.Kill();
            //и вызываем метод его занесения в кошелек
            CompleteTakeMoney(cashStack.First());
        }

    }

    /// <summary>
    /// Разрешение доступа к кнопках бонусу за рекламу
    /// </summary>
    public bool IsDoneRewardVideo
    {
        get
        {
            return isDoneRewardVideo;
        }
        set
        {
            // Refresh only on a real change; the three flags below work the same way.
            if (value != isDoneRewardVideo)
            {
                isDoneRewardVideo = value;
                UpdateEnableGUIReward();
            }
        }
    }

    /// <summary>
    /// Доступ выдачи бонуса через рекламу если есть сеть;
    /// </summary>
    public bool IsEnableGUIbyConnection
    {
        get
        {
            return isEnableGUIbyConnection;
        }
        set
        {
            if (value != isEnableGUIbyConnection)
            {
                isEnableGUIbyConnection = value;
                UpdateEnableGUIReward();
            }
        }
    }
    /// <summary>
    /// Доступ выдачи бонуса через рекламу если готова реклама по таймеру;
    /// </summary>
    public bool IsEnableGUIbyReward
    {
        get
        {
            return isEnableGUIbyReward;
        }
        set
        {
            if (value != isEnableGUIbyReward)
            {
                isEnableGUIbyReward = value;

                //если указано перезаряжать кнопки то отключаем бэкграунд каунтера, сам каунтер
                timerRecoveryREward.gameObject.SetActive(!value);
                // The countdown texts and their background are shown only while the reward is not
                // ready, and are hidden once it is ready.
                timerRecoveryREward2.gameObject.SetActive(!value);
                backREwardTimerBackImage.SetActive(!value);

                UpdateEnableGUIReward();

                // The texts are cleared on every change, so an old value does not flash when the
                // counter shows again.
                timerRecoveryREward.text = string.Empty;
                timerRecoveryREward2.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// общее управление кнопках бонусу за рекламу
    /// </summary>
    private void UpdateEnableGUIReward()
    {
        // The reward buttons are usable only when all three conditions hold: the timer is ready,
        // there is a connection, and the video is done.
        IsEnableGUIButtonReward = IsEnableGUIbyReward && IsEnableGUIbyConnection && IsDoneRewardVideo;
        UpdateEnableGUIRewardButtonBonusLifeRevert();
    }
    /// <summary>
    /// отключение индикации возле кнопок бонусу за рекламу;
    /// </summary>
    public void UpdateEnableGUIRewardButtonBonusLifeRevert()
    {
        // The connection state is not part of this check, unlike the button check above.
        IsShowIndicationADSLifeBonus = IsEnableGUIbyReward && IsZeroCountBonusRevertLife && IsDoneRewardVideo;
    }
    /// <summary>
    /// Включение индикации возле кнопок бонусу за рекламу;
    /// </summary>
    public void UpdateEnableGUIRewardButtonBonusTimeSlow()
    {
        // IsShowIndicationADSTimeSlow only stores its flag, so this call changes nothing on
        // screen.
        IsShowIndicationADSTimeSlow = IsEnableGUIbyReward && IsZeroCountBonusTimeSlow && IsDoneRewardVideo;
    }
    /// <summary>
    /// Если 0 за бонус LifeRevert
    /// </summary>
    public bool IsZeroCountBonusRevertLife
    {
        get
        {
            return isZeroCountBonusRevertLife;
        }
        set
        {
            if (isZeroCountBonusRevertLife != value)
            {
                isZeroCountBonusRevertLife = value;
                UpdateEnableGUIRewardButtonBonusLifeRevert();
            }
        }
    }
    /// <summary>
    /// Если 0 за бонус TimeSlow
    /// </summary>
    public bool IsZeroCountBonusTimeSlow
    {
        get
        {
            return isZeroCountBonusTimeSlow;
        }
        set
        {
            if (isZeroCountBonusTimeSlow != value)
            {
                isZeroCountBonusTimeSlow = value;

                UpdateEnableGUIRewardButtonBonusTimeSlow();
            }
        }
    }
    /// <summary>
    /// Доступ выдачи бонуса через рекламу во вкладке "Похолод" если есть сеть и готова реклама;
    /// </summary>
    /// <value><c>true</c> if this instance is enable GUI; otherwise, <c>false</c>.</value>
    private bool IsEnableGUIButtonReward
    {
        get
        {
            return isEnableGUIButtonReward;
        }
        set
        {
            // No change check here, so the grey covers are set on every call.
            isEnableGUIButtonReward = value;

            // A grey cover is shown over the reward buttons in both windows whenever rewards are
            // not available.
            greyRewardButtonCashWindow.SetActive(!value);
            greyRewardButtonWindowNeedCash.SetActive(!value);
        }
    }

    /// <summary>
    /// Метод занесения монеты TutorialCircle в хранилище с учетом его анимации
    /// </summary>
    void TakeCircleTutorial()
    {
        //последнюю запись в хранилище монет записываем, ей же считаем переменную текст
        TextPopup textPopup = circleTutorialStack.Last();

        seqLlabelCircleTutorialTOtal.Kill();
        seqLlabelCircleTutorialTOtal = DOTween.Sequence();
        // The total label pulses to 1.1 after 0.4 s, in time with the counter reaching its target.
        seqLlabelCircleTutorialTOtal.AppendInterval(0.4f)
        .Append(labelCircleTutorialTotal.transform.DOScale(1.1f, 0.2f))
        .Append(labelCircleTutorialTotal.transform.DOScale(1f, 0.2f));


        // The counter flies to the target in 0.4 s and fades over its last 0.1 s, from 0.3 s to
        // 0.4 s. The value is credited only when the flight ends.
        textPopup.seq =
        DOTween.Sequence()
            .Append(textPopup.transform.DOMove(nodeTargetTakeCircleTutorial.position, 0.4f))
            .Insert(0.3f, textPopup.cg.DOFade(0, 0.1f).SetEase(Ease.Linear))
            .AppendCallback(delegate
            {
                // The handle is stored in textPopup.seq so TakeAllCircleTutorial can kill it and
                // credit at once.
                CompleteTakecircleTutorial(textPopup);
            });
    }

    /// <summary>
    /// Метод вызывающийся после завершения анимации монеты TutorialCircle кошелька для занесения ее в кошелек
    /// </summary>
    /// <param name="textPopup">Компонент текста монеты TutorialCircle </param>
    private void CompleteTakecircleTutorial(TextPopup textPopup)
    {
        //вызывается событие установки новой продолжительности
        if (eventTargetCircleTutorial != null)
            eventTargetCircleTutorial(textPopup.GetValue());

        //и удаляется компонент из  хранилища монет и уничтожается ее игровой объект;
        circleTutorialStack.Remove(textPopup);

        Destroy(textPopup.gameObject);
    }

    /// <summary>
    /// Метод занесения монеты в кошелек с учетом ее анимации
    /// </summary>
    void TakeMoney()
    {
        //последнюю запись в хранилище монет записываем, ей же считаем переменную текст
        TextPopup textPopup = cashStack.Last();

        seqLlabelCashTotal.Kill();
        seqLlabelCashTotal = DOTween.Sequence();
        // The total label pulses to 1.1 after 0.4 s, in time with the counter reaching its target.
        seqLlabelCashTotal.AppendInterval(0.4f)
        .Append(labelCashTotal.transform.DOScale(1.1f, 0.2f))
        .Append(labelCashTotal.transform.DOScale(1f, 0.2f));


        // The counter flies to the target in 0.4 s and fades over its last 0.1 s. The value is
        // credited only when the flight ends.
        textPopup.seq =
        DOTween.Sequence()
            .Append(textPopup.transform.DOMove(nodeTargetTakeMoney.position, 0.4f))
            .Insert(0.3f, textPopup.cg.DOFade(0, 0.1f).SetEase(Ease.Linear))
            .AppendCallback(delegate
            {
                // The handle is stored in textPopup.seq so TakeAllMoney can kill it and credit at
                // once.
                CompleteTakeMoney(textPopup);
            });
    }

    /// <summary>
    /// Метод вызывающийся после завершения анимации монеты кошелька для занесения ее в кошелек
    /// </summary>
    /// <param name="textPopup">Компонент текста монеты</param>
    void CompleteTakeMoney(TextPopup textPopup)
    {
        //вызывается событие установки новой продолжительности
        if (eventTargetCash != null) eventTargetCash(textPopup.GetValue());

        //и удаляется компонент из  хранилища монет и уничтожается ее игровой объект;
        cashStack.Remove(textPopup);

        Destroy(textPopup.gameObject);
    }

    /// <summary>
    /// Создание монеты в кошелек
    /// </summary>
    private TextPopup CreateTextPopup()
    {
        //создается из префаба, класс задается ему в дочерние трансформы
        //компонент и игровой объект возвращается;
        GameObject go = Singleton<ItemManager>.Instance.GetGUIPrefabTextPopup();
        // Every counter starts at the nodeTakeMoney origin, money and tutorial counters alike.
        go.transform.SetParent(nodeTakeMoney);
        go.transform.localPosition = Vector2.zero;
        go.transform.localScale = Vector2.one;

        return go.GetComponent<TextPopup>();
    }

    /// <summary>
    /// Изменения количества монет в кошелек по заданному значению
    /// </summary>
    public event System.Action<int> eventTargetCash;
    /// <summary>
    /// Изменения количества монет в кошелек по заданному значению
    /// </summary>
    public event System.Action<int> eventTargetCircleTutorial;

    /// <summary>
    /// Hits that come less than 0.5 s apart add to one counter. The counter flies to the wallet
    /// only after 0.5 s pass with no new hit.
    /// </summary>
    public void StoreMoney()
    {
        // A new counter is made only when none is collecting; further hits add to the current one.
        if (!isStoreTakeMoney)
        {
            isStoreTakeMoney = true;

            storeTextPopup = CreateTextPopup();
            storeTextPopup.Set(StatePopup.TakeCash);

            cashStack.Add(storeTextPopup);

            // Only a fade in; the counter stays in place until TakeMoney sends it off.
            DOTween.Sequence().Append(storeTextPopup.cg.DOFade(1, 0.2f).SetEase(Ease.Linear));
        }

        //в (не хранилище) монеты устанавливается изменение его значения на заданную продолжительность;
        storeTextPopup.SetIncremetCash();

        //убивается анимация хранилища монет, запускается новая
        seqStoreMoney.Kill();
        // Each call restarts the 0.5 s wait. A hit every 0.3 s keeps one counter open for as long
        // as the hits go on.
        seqStoreMoney = DOTween.Sequence();
        seqStoreMoney.AppendInterval(TIMER_TAKE_MONEY).AppendCallback(delegate
        {
            TakeMoney();
            // The flag is cleared after TakeMoney has picked up the last list entry, so the next
            // hit starts a new counter.
            isStoreTakeMoney = false;
        });
    }
    /// <summary>
    /// Works like StoreMoney, with its own list, timer and flag. storeTextPopup is shared with
    /// StoreMoney, so both running at once would add to the wrong counter.
    /// </summary>
    public void StoreCircleTutorial()
    {

        if (!isStoreTakeCircleTutorial)
        {
            isStoreTakeCircleTutorial = true;

            storeTextPopup = CreateTextPopup();
            storeTextPopup.Set(StatePopup.TutorialTakeCircle);

            circleTutorialStack.Add(storeTextPopup);

            DOTween.Sequence().Append(storeTextPopup.cg.DOFade(1, 0.2f).SetEase(Ease.Linear));
        }

        //в (не хранилище) монеты устанавливается изменение его значения на заданную продолжительность;
        storeTextPopup.SetIncremetTutorialCircle();

        //убивается анимация хранилища монет, запускается новая
        seqStoreCircle.Kill();
        seqStoreCircle = DOTween.Sequence();
        // Each call restarts the 0.5 s wait before the counter flies off.
        seqStoreCircle.AppendInterval(0.5f).AppendCallback(delegate
        {
            TakeCircleTutorial();
            isStoreTakeCircleTutorial = false;

        });
    }

    /// <summary>
    /// Кошелек подсчета монет при соприкосновении с монетой
    /// </summary>
    public Transform nodeTakeMoney;
    /// <summary>
    /// Целевая позиция кошелька монет при соприкосновении с монетой
    /// </summary>
    public Transform nodeTargetTakeMoney;
    /// <summary>
    /// Целевая позиция кошелька монет при соприкосновении с монетой
    /// </summary>
    public Transform nodeTargetTakeCircleTutorial;
    public CanvasGroup imageREDBackIndicationBonusForce;
    public CanvasGroup imageREDBackIndicationRevertLife;
    public CanvasGroup imageREDBackIndicationSlowTime;

    /// <summary>
    /// Костыль чтобы не запускалась индикация без бонуса, т к нажатие по полосе помимо запрета индикации меняет и состояние бонуса;
    /// </summary>
    private bool isStartIndication_NOT_BonusMoveForce;
    /// <summary>
    /// Each blink has its own flag, so separate bonuses can blink at the same time but one bonus
    /// cannot blink twice at once.
    /// </summary>
    private bool isStartIndication_NOT_BonusRevertLife;
    private bool isStartIndication_NOT_BonusSlowTime;
    /// <summary>
    /// Мигание кнопками бонусов, если бонус не был востребован в игре
    /// </summary>
    public void StartIndication_NOT_BonusMoveForce()
    {
        if (!isStartIndication_NOT_BonusMoveForce)
        {
            // The flag blocks repeat calls until the blink sequence ends.
            isStartIndication_NOT_BonusMoveForce = true;


            // This popup is dropped if another popup is already playing.
            ShowPopupNeedBonus();

            Sequence seq = DOTween.Sequence();
            // Waits one frame's length first. Then two blinks of 0.1 s up and 0.1 s down follow,
            // about 0.4 s in all, and the flag clears at the end.
            seq.AppendInterval(Time.deltaTime);
            seq.Append(imageREDBackIndicationBonusForce.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationBonusForce.DOFade(0f, 0.1f).SetEase(Ease.Linear));

            seq.Append(imageREDBackIndicationBonusForce.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationBonusForce.DOFade(0f, 0.1f).SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                isStartIndication_NOT_BonusMoveForce = false;
            });
        }
    }
    /// <summary>
    /// Мигание кнопками бонусов, если бонус не был востребован в игре
    /// </summary>
    public void StartIndication_NOT_BonusRevertLife()
    {
        if (!isStartIndication_NOT_BonusRevertLife)
        {
            // The flag blocks repeat calls until the blink sequence ends.
            isStartIndication_NOT_BonusRevertLife = true;

            ShowPopupNeedBonus();

            Sequence seq = DOTween.Sequence();
            // One frame's delay, then two 0.2 s blinks, then the flag clears.
            seq.AppendInterval(Time.deltaTime);
            seq.Append(imageREDBackIndicationRevertLife.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationRevertLife.DOFade(0f, 0.1f).SetEase(Ease.Linear));

            seq.Append(imageREDBackIndicationRevertLife.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationRevertLife.DOFade(0f, 0.1f).SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                isStartIndication_NOT_BonusRevertLife = false;
            });
        }
    }
    /// <summary>
    /// Мигание кнопками бонусов, если бонус не был востребован в игре
    /// </summary>
    public void StartIndication_NOT_BonusSlowTime()
    {
        if (!isStartIndication_NOT_BonusSlowTime)
        {
            // The flag blocks repeat calls until the blink sequence ends.
            isStartIndication_NOT_BonusSlowTime = true;

            ShowPopupNeedBonus();

            Sequence seq = DOTween.Sequence();
            // One frame's delay, then two 0.2 s blinks, then the flag clears.
            seq.AppendInterval(Time.deltaTime);
            seq.Append(imageREDBackIndicationSlowTime.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationSlowTime.DOFade(0f, 0.1f).SetEase(Ease.Linear));

            seq.Append(imageREDBackIndicationSlowTime.DOFade(1f, 0.1f).SetEase(Ease.Linear));
            seq.Append(imageREDBackIndicationSlowTime.DOFade(0f, 0.1f).SetEase(Ease.Linear));
            seq.AppendCallback(() =>
            {
                isStartIndication_NOT_BonusSlowTime = false;
            });
        }
    }
    private GUI_Settings gui_Settings;
    private List<TypeItem> listTypeItem;
    /// <summary>
    /// Общий массив всех нажимаемых объектов  во время игры
    /// </summary>
    private GUI_Item[] items;
    /// <summary>
    /// Общий массив всех элементов выводящих текст во время игры
    /// </summary>
    private GUI_Lbl[] labels;
    private bool _isWndStoreCash = false;
    private bool _isWndDead = false;
    private bool _isWndPause = false;
    private bool _isWndAsk = false;
    private bool _isWndGame = false;
    private bool _isWndSettings = false;
    private bool _isWndADS = false;
    private bool _isWndBuyBonusRevertLife = false;
    private bool _isWndBuySkinPlayer = false;
    private bool _isWndBuyBonusTimeSlow = false;
    private bool _isWndBuyBonusForceMove = false;
    /// <summary>
    /// Инцилизация всего гуя
    /// </summary>
    public void StartCustom()
    {
        // Must run before any popup or window is used: it fills the localized strings, the lists
        // and gui_Settings.
        tLabelLocalize = TLabelLocalize.Instance;

        //локализация дефолтных элементов 
        for (int index = 0; index < 8; index++)
        {
            wndDeadTextFly[index] = TLabelLocalize.Instance.GetTextByKey("WndDeadTextFly" + index);
        }

        TextPopup.strBonus = TLabelLocalize.Instance.GetTextByKey("strBonus");
        TextPopup.strRecord = TLabelLocalize.Instance.GetTextByKey("strRecord");
        TextPopup.strBonusForceMove = TLabelLocalize.Instance.GetTextByKey("strBonusForceMove");
        TextPopup.strTurnInternet = TLabelLocalize.Instance.GetTextByKey("strTurnInternet");
        TextPopup.strWaitReward = TLabelLocalize.Instance.GetTextByKey("strWaitReward");
        TextPopup.strErrorAppodeal = TLabelLocalize.Instance.GetTextByKey("strErrorAppodeal");
        TextPopup.strTutorialStep1_Take15Circle = TLabelLocalize.Instance.GetTextByKey("strTutorialStep1_Take15Circle");
        TextPopup.strTutorialStep1_Complete = TLabelLocalize.Instance.GetTextByKey("strTutorialStep1_Complete");

        // Reused for the timer text, so updating it each frame makes no new builders.
        MyStringBuilder = new StringBuilder(8);

        // Items and labels are found only once, here. GUI objects that are inactive or created
        // later are not found and get no events.
        InitItems();
        InitLabels();

        //инициализируем хранилища монет
        cashStack = new List<TextPopup>();
        circleTutorialStack = new List<TextPopup>();

        //инициализируем загрузку настроек
        gui_Settings = Instantiate<GUI_Settings>(Resources.Load<GUI_Settings>("GUI_Settings"));
        // Holds every TypeItem value, so LoadWindow can work out which items a window leaves out.
        listTypeItem = System.Enum.GetValues(typeof(TypeItem)).Cast<TypeItem>().ToList();
    }

    /// <summary>
    /// начальная инициализация настроек
    /// </summary>
    public void InitSettings()
    {
        wndSettings.Init();
    }
    /// <summary>
    /// Обновление настроек разрешения монитора
    /// </summary>
    public void UpdateResolution()
    {
        wndSettings.UpdateResolution();
    }
    public void HideBlackScreen()
    {
        BlackScreen.DOFade(0f, 0.4f).OnComplete(delegate
        {
            // Checks the canvas group still exists, since it may be destroyed before the 0.4 s
            // fade ends.
            if (BlackScreen != null)
            {
                BlackScreen.gameObject.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Задает смойлик при проигрыше
    /// </summary>
    /// <param name="sprite">Sprite.</param>
    public void SetDeadWindow(Sprite sprite)
    {
        WndDead_pic.sprite = sprite;
        SetDeadWindowTextFly();
    }

    /// <summary>
    /// Задает текст при проигрыше
    /// </summary>
    private void SetDeadWindowTextFly()
    {
        // The upper bound of the int Range is excluded, so the index is 0 to 7.
        int index = UnityEngine.Random.Range(0, 8);
        WndDead_textFly.text = wndDeadTextFly[index];
    }

    /// <summary>
    /// Создания всплывающего текста - туториал пройден
    /// </summary>
    public void MessageTutorialComplete()
    {
        StartTextPopup(StatePopup.TutorialStep1_CompleteStep);
    }

    /// <summary>
    /// Обновление иконки рекламы бонусу 
    /// </summary>
    public void UpdateADSIcon()
    {
        if (Singleton<SaveManager>.Instance.saveUse.isADSBUY)
        {
            //если куплены удаления рекламы убираем иконку ADS
            cgMainADSIcon.alpha = 0f;
            cgMainADSIcon.interactable = false;
        }
        else
        {
            //если нет то выводим
            cgMainADSIcon.alpha = 1f;
            cgMainADSIcon.interactable = true;
        }
    }

    /// <summary>
    /// Создания всплывающего текста - ошибка Appodeal
    /// </summary>
    public void MessageErrorAppodeal()
    {
        StartTextPopup(StatePopup.ErrorAppodeal);
    }

    /// <summary>
    /// Создания всплывающего текста - рекорд
    /// </summary>
    public void PlayYoySetRecord()
    {
        StartTextPopup(StatePopup.Record);
    }

    /// <summary>
    /// Создания всплывающего текста - не работает без суперспособнластей
    /// </summary>
    public void BonusForceMoveNeedMove()
    {
        StartTextPopup(StatePopup.BonusForceMove);
    }

    /// <summary>
    /// Создания всплывающего текста - Проблемы с интернетом
    /// </summary>
    public void TurnInternet()
    {
        StartTextPopup(StatePopup.TurnInternet);
    }

    /// <summary>
    /// Создания всплывающего текста - Подождите перезарядку кнопки; 
    /// </summary>
    public void MessageNeedWait()
    {
        StartTextPopup(StatePopup.Wait);
    }

    [SerializeField]
    private Text timerRecoveryREward; //текст таймера перезарядки бонуса за рекламу

    [SerializeField]
    private Text timerRecoveryREward2; //текст таймера перезарядки бонуса за рекламу

    /// <summary>
    /// разделитель минут и секунд
    /// </summary>
    char _char = ':';

    //вывод таймера перезарядки бонуса за рекламу в формате минуты:секунды
    public void SetTimerRecoveryREward(float value)
    {

        // Whole minutes and the seconds left over: 125.7 gives 2 and 5, shown as "2:05".
        var minutes = Mathf.FloorToInt(value / 60F);
        var seconds = Mathf.FloorToInt(value - minutes * 60);

        MyStringBuilder.Remove(0, MyStringBuilder.Length);
        MyStringBuilder.Append(minutes);
        MyStringBuilder.Append(_char);
        // A single-digit second gets a leading zero; minutes get none, so 600 s shows "10:00".
        if (seconds < 10)
        {
            MyStringBuilder.Append(0);
        }
        MyStringBuilder.Append(seconds);

        timerRecoveryREward.text = MyStringBuilder.ToString();
        timerRecoveryREward2.text = MyStringBuilder.ToString();
    }

    /// <summary>
    /// Загружает окно GUI в соответствии с состоянием
    /// </summary>
    /// <param name="stateWindow">State window.</param>
    public void LoadWindow(StateWindow stateWindow)
    {
        //получаем состояние окна GUI, для этого заходим с общий список состояние окон и выбираем необходимое
        WindowState windowState = gui_Settings.windows.Where(c => c.stateWindow == stateWindow).FirstOrDefault();

        //исключаем из общего списка типов кнопок кнопки необходимые для конкретного окна
        var diffTypeItems = listTypeItem.Except(windowState.windowItems).ToList();

        //проходимся по списку типов кнопок окна GUI, кнопки не нужные для этого окна GUI - отключаем, нужные - включаем;
        foreach (var item in items)
        {
            if (diffTypeItems.Contains(item.type))
            {
                item.Hide();
            }
            else
            {
                item.Show();
            }
        }

        //выбираем окно GUI которую будем включать
        IsWndStoreCash = stateWindow == StateWindow.CashWindow;

        // Every window flag is set on each call, so exactly the window for this state ends up on
        // and the others off.
        IsWndDead = stateWindow == StateWindow.CrashWindow;
        IsWndGame = stateWindow == StateWindow.GameWindow;

        IsWndPause = stateWindow == StateWindow.PauseWindow;
        IsWndSettings = stateWindow == StateWindow.Settings;
        IsWndBuySkinPlayer = stateWindow == StateWindow.BuySkinPlayer;
        IsWndBuyBonusRevertLife = stateWindow == StateWindow.BuyLifeBonus;
        IsWndBuyBonusTimeSlow = stateWindow == StateWindow.BuyTimeBonus;
        IsWndBuyBonusForceMove = stateWindow == StateWindow.BuyForceMoveBonus;
        // The buy windows and the need-cash window all share the one ask popup. Switching straight
        // from one to another can close it after the new one opened it, so it is shown again here.
        IsWndNeedCash = stateWindow == StateWindow.WndNeedCash;
        IsWndAsk = IsWndBuySkinPlayer || IsWndBuyBonusRevertLife || IsWndBuyBonusTimeSlow || IsWndBuyBonusForceMove || IsWndNeedCash;

        if (stateWindow == StateWindow.GameWindow)
        {
            UpdateADSIcon();
        }


        //сохраняем предыдущее состояние состояние
        lastState = currentState;
        //задаем текущее
        currentState = windowState;

        // Must come after currentState is set, since labels are matched against it.
        UpdateVisibleLabel();
    }

    void UpdateVisibleLabel()
    {
        foreach (GUI_Lbl lbl in labels)
        {
            // A label with no list of window states is always visible.
            if (lbl.stateWindow != null && lbl.stateWindow.Count > 0)
            {
                //сбрасываем видимость текста, если есть ограничения по видимости, проверяем состояние окна
                //иначе текст видим всегда
                lbl.isVisible = false;
                foreach (var stateWindow in lbl.stateWindow)
                {
                    if (stateWindow == currentState.stateWindow)
                    {
                        lbl.isVisible = true;
                        break;
                    }
                }
            }
            else
            {
                lbl.isVisible = true;
            }
        }
    }

    /// <summary>
    /// Возвращает предидущее состояние GUI окна
    /// </summary>
    public void LoadLastWindow()
    {
        LoadWindow(lastState.stateWindow);
    }

    //------------------------------------------------Popup
    /// <summary>
    /// Открытия окна во время запросов
    /// </summary>
    public void OpenPopup_WndAskNeedCash()
    {
        // The amount is shown with a $ sign, e.g. 250 becomes "$250".
        ShowPopup("$" + WndNeedCashValue, "NEEDMONEY");
    }

    /// <summary>
    /// имя скина которые хотят купить в окне запроса;
    /// </summary>
    public string nameBuySkinPlayer = string.Empty;
    /// <summary>
    /// Открытия окна во время запросов
    /// </summary>
    public void OpenPopup_WndAskBuySkinPlayer()
    {
        ShowPopup("$500", "BUYSKINPLAYER", nameBuySkinPlayer);
    }
    /// <summary>
    /// Стоимость бонуса в окне запроса
    /// </summary>
    string cashValue10 = "$10";
    /// <summary>
    /// Выдает значение кнопки бонуса в окне запроса;
    /// </summary>
    public void OpenPopup_WndAskBuyLifeBonus()
    {
        ShowPopup(cashValue10, "BUYLIFEBONUS");
    }
    /// <summary>
    /// Выдает значение кнопки бонуса в окне запроса;
    /// </summary>
    public void OpenPopup_WndAskBuyTimeBonus()
    {
        ShowPopup(cashValue10, "BUYTIMEBONUS");
    }
    /// <summary>
    /// Выдает значение кнопки бонуса в окне запроса;
    /// </summary>
    public void OpenPopup_WndAskForceMoveBonus()
    {
        ShowPopup(cashValue10, "BUY10JUMPBONUS");
    }

    /// <summary>
    /// Задает параметры окна запроса
    /// </summary>
    public void ShowPopup(string cash, string text_key, string skin = "")
    {
        IsWndAsk = true;
        WndAsk_value.text = cash;
        // The skin name is added after the localized text only when one is given.
        if (skin == string.Empty)
        {
            WndAsk_text.text = TLabelLocalize.Instance.GetTextByKey(text_key);
        }
        else
        {
            WndAsk_text.text = TLabelLocalize.Instance.GetTextByKey(text_key) + " " + skin;
        }
    }

    /// <summary>
    /// Закрытие окна запроса
    /// </summary>
    public void ClosePopup()
    {
        IsWndAsk = false;
    }

    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndAsk
    {
        get
        {
            return _isWndAsk;
        }
        set
        {
            // BackGround_Yellow follows the popup's visibility.
            if (_isWndAsk != value)
            {
                _isWndAsk = value;
                WndAsk_cg.alpha = value ? 1f : 0f;
                WndAsk_cg.blocksRaycasts = value;

                BackGround_Yellow.SetActive(value);
            }
        }
    }
    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndBuySkinPlayer
    {
        get
        {
            return _isWndBuySkinPlayer;
        }
        set
        {
            if (_isWndBuySkinPlayer != value)
            {
                if (value)
                {
                    OpenPopup_WndAskBuySkinPlayer();
                }
                else
                {
                    ClosePopup();
                }
                // The flag is set after the popup call; the same order is used in the other buy
                // windows.
                _isWndBuySkinPlayer = value;
            }
        }
    }
    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndBuyBonusRevertLife
    {
        get
        {
            return _isWndBuyBonusRevertLife;
        }
        set
        {
            if (_isWndBuyBonusRevertLife != value)
            {
                if (value)
                {
                    OpenPopup_WndAskBuyLifeBonus();
                }
                else
                {
                    ClosePopup();
                }

                _isWndBuyBonusRevertLife = value;
            }
        }
    }
    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndBuyBonusTimeSlow
    {
        get
        {
            return _isWndBuyBonusTimeSlow;
        }
        set
        {
            if (_isWndBuyBonusTimeSlow != value)
            {
                if (value)
                {
                    OpenPopup_WndAskBuyTimeBonus();
                }
                else
                {
                    ClosePopup();
                }

                _isWndBuyBonusTimeSlow = value;
            }
        }
    }
    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndBuyBonusForceMove
    {
        get
        {
            return _isWndBuyBonusForceMove;
        }
        set
        {
            if (_isWndBuyBonusForceMove != value)
            {
                if (value)
                {
                    OpenPopup_WndAskForceMoveBonus();
                }
                else
                {
                    ClosePopup();
                }

                _isWndBuyBonusForceMove = value;
            }
        }
    }
    /// <summary>
    /// Установка значения запроса.
    /// </summary>
    /// <param name="value">Value.</param>
    public void SetNeedCashWnd(int value)
    {
        WndNeedCashValue = value;
    }

    int WndNeedCashValue;
    private bool _isWndNeedCash;
    /// <summary>
    /// Включает и настраивает окно с запросом покупки;
    /// </summary>
    bool IsWndNeedCash
    {
        get
        {
            return _isWndNeedCash;
        }
        set
        {
            if (_isWndNeedCash != value)
            {
                if (value)
                {
                    OpenPopup_WndAskNeedCash();
                }
                else
                {
                    ClosePopup();
                }

                _isWndNeedCash = value;
            }
        }
    }

    //-------------------------------------------------Windows
    /// <summary>
    /// Включает и настраивает окно  добавления монет;
    /// </summary>
    bool IsWndStoreCash
    {
        get
        {
            return _isWndStoreCash;
        }
        set
        {
            if (_isWndStoreCash != value)
            {
                // BackGround_GreyHard is also driven by IsWndDead, which is set after this in
                // LoadWindow and keeps it on while this window is open.
                BackGround_GreyHard.SetActive(value);

                _isWndStoreCash = value;
                cg_WndStore.alpha = value ? 1f : 0f;
                cg_WndStore.blocksRaycasts = value;
            }
        }
    }
    /// <summary>
    /// Включает\выключает на экране контрольные кнопки потери жизни
    /// </summary>
    bool IsWndDead
    {
        get
        {
            return _isWndDead;
        }
        set
        {
            if (_isWndDead != value)
            {
                _isWndDead = value;
                WndDead_cg.alpha = value ? 1f : 0f;
                WndDead_cg.blocksRaycasts = value;


                BackGround_GreyHard.SetActive(value || _isWndStoreCash);
            }
        }
    }

    /// <summary>
    /// Включает окно контрольных кнопок
    /// </summary>
    bool IsWndGame
    {
        get
        {
            return _isWndGame;
        }
        set
        {
            if (_isWndGame != value)
            {

                if (value)
                {
                    WndGame_cg.alpha = 1f;
                    WndGame_cg.blocksRaycasts = true;
                }
                else
                {
                    WndGame_cg.alpha = 0f;
                    WndGame_cg.blocksRaycasts = false;
                }

                _isWndGame = value;

            }
        }
    }

    /// <summary>
    /// Включения окна паузы
    /// </summary>
    bool IsWndPause
    {
        get
        {
            return _isWndPause;
        }
        set
        {
            if (_isWndPause != value)
            {
                // Only the alpha is changed; raycasts are not blocked or freed here.
                if (value)
                {
                    WndPause_ScoreCurrentRecord.alpha = 1f;
                }
                else
                {
                    WndPause_ScoreCurrentRecord.alpha = 0f;
                }

                _isWndPause = value;

                BackGround_Grey.SetActive(value);

            }
        }
    }


    /// <summary>
    /// Включения окна с настройками
    /// </summary>
    bool IsWndSettings
    {
        get
        {
            return _isWndSettings;
        }
        set
        {
            if (_isWndSettings != value)
            {
                if (value)
                {
                    // The settings camera is on only while the settings window is open.
                    cameraOptions.SetActive(value);

                    WndSetting_cg.alpha = 1f;
                    WndSetting_cg.blocksRaycasts = true;
                }
                else
                {
                    cameraOptions.SetActive(value);

                    WndSetting_cg.alpha = 0f;
                    WndSetting_cg.blocksRaycasts = false;

                }
                _isWndSettings = value;
            }
        }
    }

    /// <summary>
    /// Инцилизация всех активных GUI компонентов и подписыванию их на событие нажатия
    /// </summary>
    private void InitItems()
    {
        // Only objects active in the scene at this moment are found.
        items = FindObjectsOfType<GUI_Item>();
        foreach (var item in items)
        {
            item.Init();
            item.onActionButton += ActionOnActionButton;
        }
    }

    void ActionOnActionButton(GUI_Item btn)
    {
        // Listeners get the pressed item with the previous and current window states; both are
        // null until LoadWindow is first called.
        if (onEventItem != null)
            onEventItem(btn, lastState, currentState);

    }


    public event System.Action<string> onUpdateCash;

    /// <summary>
    /// Инцилизация всех элементов GUI которые показывают текст, и подписыванию их на событии изменения текста
    /// </summary>
    private void InitLabels()
    {
        labels = FindObjectsOfType<GUI_Lbl>();
        foreach (var item in labels)
        {
            SetEventLabels(item);
        }
    }

    /// <summary>
    /// Разделение и подпись элементов GUI, выводящих текст по их типу
    /// </summary>
    /// <param name="item">Item.</param>
    private void SetEventLabels(GUI_Lbl item)
    {
        // Each label listens to the single event for its type. A label is subscribed only once,
        // since InitLabels runs only from StartCustom.
        switch (item.type)
        {
            case TypeLabel.None:
                break;
            case TypeLabel.Cash:
                onUpdateCash += item.UpdateValue;
                break;
            case TypeLabel.ScoreRecord:
                onUpdateScoreRecord += item.UpdateValue;
                break;
            case TypeLabel.ScoreCurrent:
                onUpdateScoreCurrent += item.UpdateValue;
                break;
            case TypeLabel.BonusSlowTime:
                onUpdateBonusSlowTime += item.UpdateValue;
                break;

            case TypeLabel.BonusRevertLife:
                onUpdateBonusRevertLife += item.UpdateValue;
                break;

            case TypeLabel.BonusForceMove:
                onUpdateBonusForceMove += item.UpdateValue;
                break;
            case TypeLabel.TutorialCounterLabel:
                onUpdateTutorialCircle += item.UpdateValue;
                break;
            case TypeLabel.NameCurrentSkin:
                onUpdateSkinName += item.UpdateValue;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Обновления названия текущего скина
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelSkinName(string value)
    {
        if (onUpdateSkinName != null)
            onUpdateSkinName(value);
    }


    /// <summary>
    /// Обновления текста количества монет в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelCash(string value)
    {
        if (onUpdateCash != null)
            onUpdateCash(value);
    }
    /// <summary>
    /// Обновления текста счетчика сбора монет во время активного туториала
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelCircleTutorial(string value)
    {
        if (onUpdateTutorialCircle != null)
            onUpdateTutorialCircle(value);
    }
    /// <summary>
    /// Обновления текста рекорда в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelScoreRecord(string value)
    {
        if (onUpdateScoreRecord != null)
            onUpdateScoreRecord(value);
    }
    /// <summary>
    /// Обновления текста, показывающего текущий счет в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelScoreCurrent(string value)
    {
        if (onUpdateScoreCurrent != null)
            onUpdateScoreCurrent(value);
    }

    /// <summary>
    /// Обновления текста количества бонусов в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelBonusSlowTime(string value)
    {
        if (onUpdateBonusSlowTime != null)
            onUpdateBonusSlowTime(value);
    }
    /// <summary>
    /// Обновления текста количества бонусов в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelBonusForceMove(string value)
    {
        if (onUpdateBonusForceMove != null)
            onUpdateBonusForceMove(value);
    }
    /// <summary>
    /// Обновления текста количества бонусов в GUI
    /// </summary>
    /// <param name="value">Value.</param>
    public void UpdateLabelBonusRevertLife(string value)
    {
        if (onUpdateBonusRevertLife != null)
            onUpdateBonusRevertLife(value);
    }
    /// <summary>
    /// Событие обновления текста  рекорда в GUI
    /// </summary>
    public event System.Action<string> onUpdateScoreRecord;
    /// <summary>
    /// Событие обновления текста показывающего текущий счет в GUI
    /// </summary>
    public event System.Action<string> onUpdateScoreCurrent;
    /// <summary>
    /// Событие обновления текста количества монет в GUI
    /// </summary>
    public event System.Action<string> onUpdateBonusSlowTime;
    /// <summary>
    /// Событие обновления текста количества монет в GUI
    /// </summary>
    public event System.Action<string> onUpdateBonusForceMove;
    /// <summary>
    /// Событие обновления текста количества монет в GUI
    /// </summary>
    public event System.Action<string> onUpdateBonusRevertLife;
    /// <summary>
    /// Событие обновления текста каоличества монет во время активного туториала
    /// </summary>
    public event System.Action<string> onUpdateTutorialCircle;
    /// <summary>
    /// событие имени скина
    /// </summary>
    public event System.Action<string> onUpdateSkinName;

    private string[] wndDeadTextFly = new string[8];

    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    private bool isEnableGUIbyConnection;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    private bool isEnableGUIbyReward = true;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    public bool isEnableGUIButtonReward;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    public bool isZeroCountBonusRevertLife = true;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    public bool isZeroCountBonusTimeSlow = true;

    [SerializeField]
    private GameObject greyRewardButtonCashWindow;
    [SerializeField]
    private GameObject greyRewardButtonWindowNeedCash;
    [SerializeField]
    private CanvasGroup cgMainADSIcon;

    /// <summary>
    /// Значительный GUI индикатор 
    /// </summary>
    [SerializeField]
    private GameObject GOIndicationADSLifeBonus;
    [SerializeField]
    private GameObject GOIndicationADSTimeSlow;

    [SerializeField]
    private GameObject backREwardTimerBackImage;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    private bool isShowIndicationADSLifeBonus;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    private bool isShowIndicationADSTimeSlow;
    /// <summary>
    /// Костыль чтобы не обновлялся текст без необходимости
    /// </summary>
    public bool isDoneRewardVideo;
    [SerializeField]
    private CanvasGroup cg_WndStore;

    private Sequence seqStoreMoney;
    private Sequence seqStoreCircle;
    /// <summary>
    /// Стек монет на запись в кошелек
    /// </summary>
    private List<TextPopup> cashStack;
    /// <summary>
    /// Стек монет на запись в кошелек
    /// </summary>
    private List<TextPopup> circleTutorialStack;
    [SerializeField]
    private Transform labelCashTotal;
    [SerializeField]
    private Transform labelCircleTutorialTotal;
    private Sequence seqLlabelCashTotal;
    private Sequence seqLlabelCircleTutorialTOtal;
    /// <summary>
    /// Хранилище монет для получения событий трансформаций
    /// </summary>
    private TextPopup storeTextPopup;
    private bool isTakeMoney;
    /// <summary>
    /// флаг анимации собирания монет в процессе
    /// </summary>
    private bool isStoreTakeMoney;
    /// <summary>
    /// флаг анимации собирания монет в процессе
    /// </summary>
    private bool isStoreTakeCircleTutorial;
    /// <summary>
    /// текущее состояние GUI окна
    /// </summary>
    private WindowState currentState;
    /// <summary>
    /// предидущее состояние GUI окна
    /// </summary>
    private WindowState lastState;


    /// <summary>
    /// таймер собирания монет
    /// </summary>
    private float timerTakeMoney;
    /// <summary>
    /// значение таймера собирания монет
    /// </summary>
    private const float TIMER_TAKE_MONEY = 0.5f;


    /// <summary>
    /// компонент для локализации названия текстовых компонентов для GUI
    /// </summary>
    private TLabelLocalize tLabelLocalize;

    /// <summary>
    /// Значильник для формирования строки типа 0:25
    /// </summary>
    private StringBuilder MyStringBuilder;
}
