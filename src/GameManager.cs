/*
 * Coordinates the whole game session. StartLogicGame wires the level, player, GUI, purchaser and
 * ad component events to handlers in this class, after which Update advances the reward cooldown,
 * the three bonuses (life revert rewind, time slow and force move), the player, the tunnel and the
 * camera. Every screen change goes through STATE, which picks a GUI window, a MODE and a camera
 * move, and MODE switches input, lights, wind effect, tunnel motion and reward-video polling
 * together as one set. Button presses arrive in ActionOnActionButton, which spends or earns cash
 * and bonus charges kept in the SaveManager singleton's save data and then refreshes the labels.
 * Delays and polling loops run through DOTween sequences.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Until StartLogicGame sets isCompleteInit, Update skips the time-slow, player, tunnel and camera
/// updates.
/// </summary>
public class GameManager : MonoBehaviour {

	/// <summary>
	/// Cash added by ActionOnEventMoneyReward when the rewarded cash video pays out.
	/// </summary>
	private const int VIDEO_CASH_REWARD = 20;

	/// <summary>
	/// Pixel size of the screenshot that TakeHiResShot returns for the crash window.
	/// </summary>
	private const int PHOTO_WIDTH = 510;
	private const int PHOTO_HEIGHT = 582;

	/// <summary>
	/// Cash cost of one purchase of each bonus; it is checked when the buy popup opens and again
	/// when Yes is pressed.
	/// </summary>
	private const int PRICE_BONUS_LIFEREVERT = 10;
	private const int PRICE_BONUS_TIMESLOW = 10;
	private const int PRICE_BONUS_FORCEMOVE = 10;

	/// <summary>
	/// Number of finished deaths between interstitials; counter_dead counts down from this value in
	/// ActionOnPlayerDieComplete.
	/// </summary>
	private const int COUNT_DEAD_TO_ADS = 3;

	/// <summary>
	/// Seconds the force-move bonus spends in Start or Continue before it switches to Stop.
	/// </summary>
	private const float VALUE_TIMER_BONUS_FORCE_MOVE = 0.3f;
	/// <summary>
	/// Turns velocityBonusForceMove into extra player speed: at a velocity of 1, SPEED and
	/// ACC_MOVE_IN become 1 + 9 = 10.
	/// </summary>
	public float SPEED_LIMIT_BONUS_FORCE_MOVE_KOEF = 9f;

	/// <summary>
	/// Normal tunnel speed, restored by EndBonusLifeRevert; it also scales the rewind movement and
	/// the braking distance.
	/// </summary>
	private const float LEVEL_SPEED = 15f;

    private bool _isShowBannerAppodeal;
    private bool IsShowBannerAppodeal;
    private bool _isShowAppodeal;

    /// <summary>
    /// These references can be set in the inspector, but StartLogicGame overwrites every one of
    /// them except purchaser and promoSDK with the objects passed to it.
    /// </summary>
    [SerializeField]
    private Purchaser purchaser; 
	[SerializeField]
	private Level level;
	[SerializeField]
	private ManagerSound managerSound;
	[SerializeField]
	private CameraOperator camera3D;
	[SerializeField]
	private PlayerController player;
	[SerializeField]
	private GUIManager gui;
	[SerializeField]
	private InputControl inputControl;
    [SerializeField]
    private PromoSDK promoSDK;
    [SerializeField]
    private AppodealDemo appodealDemo;

    /// <summary>
    /// Seconds left of the force-move bonus, counted down by UpdatetDoBonusForceMove.
    /// </summary>
    private float timer_bonus_force_move;
    /// <summary>
    /// Eased force-move strength; it is pushed toward 1 while the bonus is active and set back to 0
    /// when the bonus ends.
    /// </summary>
    private float velocityBonusForceMove;

    /// <summary>
    /// Polling interval, in seconds, that CheckFocus uses while it waits for the app to regain
    /// focus.
    /// </summary>
    private float TimerCheckFocus = 0.1f;

    private bool isTutorialSkip;

    /// <summary>
    /// Mirrors the player's forward-movement events; UseBonusForceMove only allows a dash while
    /// this is true.
    /// </summary>
    private bool isStatePlayerMoveForward;

    /// <summary>
    /// seqMoreGames lifts the More Games block after 5 seconds, seqWaitFocusForRedward polls for
    /// app focus and seqCheckIsLoadRewardVideo polls reward readiness; the last two are killed
    /// before they are replaced, so only one of each is pending.
    /// </summary>
    private Sequence seqMoreGames;
    private Sequence seqWaitFocusForRedward;
    private Sequence seqCheckIsLoadRewardVideo;
    private bool isBlockMoreGames;
  
    /// <summary>
    /// isCheckLoadReward records whether the readiness poll is running; isDoneRewardVideo caches
    /// the last readiness answer that was pushed to the GUI.
    /// </summary>
    private bool isCheckLoadReward;
    private bool isDoneRewardVideo;

    /// <summary>
    /// Sends an analytics event that names the current game state when a rewarded video fails to
    /// load.
    /// </summary>
    private void MessageErrorAppodealRewardVideo()
    {
        AppMetrica.Instance.ReportEvent("ads: Rewarded Video failed to load, Window: " + currentSTATE.ToString());
    }

    /// <summary>
    /// Same as the reward report above, but for an interstitial.
    /// </summary>
    private void MessageErrorAppodealInterstitial()
    {
        AppMetrica.Instance.ReportEvent("ads: Interstitial failed to load, Window: " + currentSTATE.ToString());
    }


    /// <summary>
    /// cameraEffectAir is shown and hidden by IsOnAirEffect; particleSystem supplies the trail,
    /// emission and main modules that StartLogicGame caches.
    /// </summary>
    [SerializeField]
    private GameObject cameraEffectAir;
    [SerializeField]
    private ParticleSystem particleSystem;

    private bool _isOnAirEffect;
    /// <summary>
    /// Acts only on a change. Switching the effect off also puts the particles back at their
    /// baseline strength, so the next time it is shown it starts from the minimum.
    /// </summary>
    private bool IsOnAirEffect
    {
        get
        {
            return _isOnAirEffect;
        }
        set
        {
            if (value != _isOnAirEffect)
            {
                cameraEffectAir.SetActive(value);
                _isOnAirEffect = value;

                if (value == false)
                {
                    ChangeWind = StartValueGradientFlyEffect;
                }
            }
        }
    }

    /// <summary>
    /// Handler for player.eventChangeEffectWind; updates are dropped while the air effect is
    /// hidden.
    /// </summary>
    private void FunctionChangeEffectWind(float value)
    {
        if (IsOnAirEffect)
            ChangeWind = value;
    }

    /// <summary>
    /// Write-only. It rebuilds the trail gradient and the emission from a strength clamped to [0.3,
    /// 1]. Example: a value of 0 clamps to 0.3, which gives alpha 0.3 at the 0.15 key, 30 + 20 ×
    /// 0.3 = 36 particles per second and a simulation speed of 1.2. Callers that pass 0 (STATE,
    /// RESET_GAME) therefore get the baseline and do not switch the particles off.
    /// </summary>
    private float ChangeWind
    {
        set
        {
            float strength = Mathf.Clamp(value, StartValueGradientFlyEffect, 1f);

            Gradient SpeedChanelGradiend = new Gradient();
            // The trail stays white and fades from alpha 0 up to the strength by 15% of its
            // lifetime, then back to 0 at the end.
            SpeedChanelGradiend.SetKeys(new GradientColorKey[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 0.15f), new GradientColorKey(Color.white, 1f) },
                                        new GradientAlphaKey[] { new GradientAlphaKey(0f, 0f), new GradientAlphaKey(strength, 0.15f), new GradientAlphaKey(0f, 1f) });

            trails.colorOverLifetime = SpeedChanelGradiend;

            emission.rateOverTime = 30 + 20 * strength;
            mainModule.simulationSpeed = 0.9f + strength;
        }
    }

    /// <summary>
    /// Unity particle module structs forward property writes to their system, so these cached
    /// copies are enough for ChangeWind to change the live particles.
    /// </summary>
    private ParticleSystem.TrailModule trails;
    private ParticleSystem.EmissionModule emission;
    private ParticleSystem.MainModule mainModule;
    /// <summary>
    /// Lowest strength that ChangeWind applies, and the value restored when the air effect is
    /// switched off.
    /// </summary>
    private const float StartValueGradientFlyEffect = 0.3f;

	/// <summary>
	/// Entry point that must run before play. It stores the passed references, subscribes the
	/// handlers, draws the first labels and enters the main menu instantly. Only at the end does it
	/// set isCompleteInit and start the connectivity poll.
	/// </summary>
	public void StartLogicGame(GUIManager _gui, ManagerSound _managerSound, Level _level, PlayerController _player, CameraOperator _camera3D, InputControl _inputControl, AppodealDemo _appodealDemo)
	{

        level = _level;
		managerSound = _managerSound;
		camera3D = _camera3D;
		player = _player;

		gui = _gui;

		inputControl = _inputControl;

        appodealDemo = _appodealDemo;

        // Init custom value
        level.onEventScore += UpdateScore;	
		player.onEventMoveRotation += ActionOnPlayerMoveRotation;
		player.onEventMoveDirection += ActionOnPlayerMoveDirection;
		player.onEventDieComplete += ActionOnPlayerDieComplete;
		player.onEventContact += LogicPlayerCollision;
		player.eventCompleteDieRevert += CompleteDieRevert;
		player.eventMovePlayer += ActionOnEventMovePlayer;
		player.eventChangeEffectWind += FunctionChangeEffectWind;

        player.animatorSQ.Init();
        player.eventUpdateCurrentSkin += UpdateCurrentSkin;

        // Get Custom event
        gui.onEventItem += ActionOnActionButton;
        gui.eventTargetCash += TakeMoneyFinal;
        gui.eventTargetCircleTutorial += TakeCircleTUtorialFinal;

        // Init Custom data
        InitStartValueLabels ();

		// Starts the death countdown, so the first interstitial caused by deaths comes on the
		// third crash.
		counter_dead = COUNT_DEAD_TO_ADS;

        // Start new data
        STATE(StateGame.MainMenuInstance);


		gui.HideBlackScreen();

        // Shows the saved skin's localized name before any skin event fires.
        UpdateCurrentSkin(Singleton<SaveManager>.Instance.saveUse.currentPlayer);

        Singleton<core>.Instance.managerSound.IsPlayMusic = true;

        purchaser.eventBuyADSSkip += ActionOnEventBuyADSSkip;
        purchaser.StartCustom();
        purchaser.eventBuyCach += BuyCash;

        

        // These modules must be cached before the first ChangeWind write. The menu state entered
        // above does not cause one, because the air effect is already off and its setter ignores a
        // repeated false.
        trails = particleSystem.trails;
        emission = particleSystem.emission;
        mainModule = particleSystem.main;

        // Time slow works as a hold button: pressing starts or resumes it, and releasing moves it
        // into its OUT ramp.
        gui.buttonBonusTimeSlow.eventOnPointerUp += ButtonTimeSlowUp;
        gui.buttonBonusTimeSlow.eventOnPointerDown += ButtonTimeSlowDown;

        appodealDemo.Init();
        appodealDemo.eventTakeMoneyReward += ActionOnEventMoneyReward;
        appodealDemo.eventTakeBonusReward += ActionTakeBonusLifeRevertReward;
        appodealDemo.eventTakeBonusRewardBreak += ActionTakeBonusLifeRevertRewardBreak;
        appodealDemo.eventCompleteAppodeal += ActionOnEventCompleteAppodeal;

        // From here on, Update also runs the time-slow, player, tunnel and camera logic.
        isCompleteInit = true;

        // Starts a connectivity poll that reschedules itself every second.
        CheckInternetConnection();
    }

    /// <summary>
    /// Handles the ad-removal purchase: it sets the saved flag, which makes ADS_FullScreen_Show
    /// return early, and then refreshes the ad icon.
    /// </summary>
    private void ActionOnEventBuyADSSkip()
    {
        if (!Singleton<SaveManager>.Instance.saveUse.isADSBUY)
        {
            Singleton<SaveManager>.Instance.saveUse.isADSBUY = true;
        }
        gui.UpdateADSIcon();
    }

    /// <summary>
    /// The index is cast to SkinType, and the enum name is used as the localization key.
    /// </summary>
    private void UpdateCurrentSkin(int index)
    {
        gui.UpdateLabelSkinName(TLabelLocalize.Instance.GetTextByKey(((SkinType)index).ToString()));
    }

    /// <summary>
    /// Resets the input state once the ad component reports that it has finished.
    /// </summary>
    private void ActionOnEventCompleteAppodeal()
    {
        inputControl.Reset();
    }

    private bool isFocusApplication;

    /// <summary>
    /// CheckFocus and StartAfterRewardBonusRevertLife read this flag before they grant the
    /// life-revert reward.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        isFocusApplication = hasFocus;
    }

    private Sequence checkInternet;

    /// <summary>
    /// Maps Unity's reachability to Connections: LAN/Wi-Fi or carrier data counts as online, and
    /// anything else counts as offline. The setter runs only when the value flips. The previous
    /// sequence is killed before a new one-second check is scheduled, so this loop keeps a single
    /// check pending.
    /// </summary>
    private void CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) // CLIENT HAVE INTERNET CONNECTION *_WIFI_G3_G4_*
        {
            if (Connections == false)
            {
                Connections = true;
            }
        }
        else
        {
            if (Connections == true)
            {
                Connections = false;
            }
        }

        checkInternet.Kill();
        checkInternet = DOTween.Sequence().AppendInterval(1f).AppendCallback(() => { CheckInternetConnection(); });
    }

    private bool isEnableGUIbyConnection;
    /// <summary>
    /// Forwards connectivity to the GUI only on a change; it is also one of the four conditions for
    /// the reward buttons.
    /// </summary>
    public bool IsEnableGUIbyConnection
    {
        get { return isEnableGUIbyConnection; }
        set 
        {
            if(value != isEnableGUIbyConnection)
            {
                isEnableGUIbyConnection = value;
                gui.IsEnableGUIbyConnection = value;
            }
        }
    }

    /// <summary>
    /// Backing value for Connections; the property setter also pushes the value to
    /// IsEnableGUIbyConnection on every write.
    /// </summary>
    public bool _connections;
    bool Connections
    {
        set
        {
            IsEnableGUIbyConnection = value;
            _connections = value;
        }
        get
        {
            return _connections;
        }
    }

    /// <summary>
    /// Requests an interstitial, unless ad removal has been bought, in which case it does nothing.
    /// </summary>
    private void ADS_FullScreen_Show()
    {
        if (Singleton<SaveManager>.Instance.saveUse.isADSBUY)
        {
            return;
        }

        AppMetrica.Instance.ReportEvent("Ads: Call APPODEAL INTERSTITIAL");
        appodealDemo.showInterstitial();
    }

    /// <summary>
    /// Setting IsAccesableGetReward to false stamps timeUseLastReward and starts the 180-second
    /// cooldown that Update counts down. This happens as soon as a video is requested, whether or
    /// not it is watched to the end.
    /// </summary>
    private void ADS_FullScreen_Show_Reward()
    {
        IsAccesableGetReward = false;

        AppMetrica.Instance.ReportEvent("ads: Call APPODEAL REWARD VIDEO");
        appodealDemo.showRewardedVideo();
    }

    /// <summary>
    /// Stops the readiness poll; used when IsCheckLoadReward turns false.
    /// </summary>
    private void RewardCheckWraperBreak()
    {
        seqCheckIsLoadRewardVideo.Kill();
    }

    /// <summary>
    /// Reads readiness once right away, then keeps polling every timer_check_reward_video seconds.
    /// </summary>
    private void RewardCheckWraperStart()
    {
        IsDoneRewardVideo = appodealDemo.IsAppodealRewardReady();
        StartCheckReward();
    }

    private float timer_check_reward_video = 0.5f;
    /// <summary>
    /// Each callback refreshes IsDoneRewardVideo and schedules the next one. Killing first keeps a
    /// single chain alive even if this is called while a check is pending.
    /// </summary>
    private void StartCheckReward()
    {
        seqCheckIsLoadRewardVideo.Kill();

        seqCheckIsLoadRewardVideo = DOTween.Sequence().AppendInterval(timer_check_reward_video).AppendCallback(() => 
        {
            IsDoneRewardVideo = appodealDemo.IsAppodealRewardReady();
            StartCheckReward();
        });
    }

    /// <summary>
    /// Turning it on starts the readiness poll and turning it off kills it. MODE turns it off for
    /// game, revert and ad modes, and on for menu, pause and death.
    /// </summary>
    private bool IsCheckLoadReward
    {
        get { return isCheckLoadReward; }
        set
        {
            if (isCheckLoadReward != value)
            {
                isCheckLoadReward = value;

                if (value)
                {
                    RewardCheckWraperStart();
                }
                else
                {
                    RewardCheckWraperBreak();
                }
            }
        }
    }

    /// <summary>
    /// Pushed to the GUI only when it changes; the reward paths in ActionOnActionButton and
    /// UseBonusLifeRevert read it.
    /// </summary>
    private bool IsDoneRewardVideo
    {
        get { return isDoneRewardVideo; }
        set
        {
            if (value != isDoneRewardVideo)
            {
                isDoneRewardVideo = value;
                gui.IsDoneRewardVideo = value;
            }
        }
    }



	/// <summary>
	/// Per-frame driver. A time scale of exactly 0 freezes everything here, including the reward
	/// cooldown. The bonus updates run before the player's update, so the speed, velocity and time
	/// scale they write are already in place when the player moves. Input, tunnel and camera
	/// follow.
	/// </summary>
	void Update()
	{
        if (Time.timeScale == 0f)
            return;

        // ALL MODE
        if (!_isAccesableGetReward)
        {
            // The cooldown compares Time.time with the saved timestamp. Example: reward used at
            // 100 s and now 250 s means 150 s have passed, so the GUI shows 30 s left; at 280 s
            // the reward unlocks.
            float _passTime = Time.time - Singleton<SaveManager>.Instance.saveUse.timeUseLastReward;

            gui.SetTimerRecoveryREward(Mathf.Clamp(TIMER_ACTIVE_GET_REWARD - _passTime, 0f, TIMER_ACTIVE_GET_REWARD));

            if (_passTime >= TIMER_ACTIVE_GET_REWARD)
            {
                IsAccesableGetReward = true;
            }
        }


		// The rewind only advances in the two revert states, so switching to Pause mid-rewind
		// freezes it until the state is restored.
		if (isDoBonusLifeRevert) 
		{
			if (currentSTATE == StateGame.DieRevertLife || currentSTATE  == StateGame.DieRevertLifeStart_stepfinal) 
			{
				UpdatetDoBonusLifeRevert ();
			} 
		}

		// A running dash is frozen, not cancelled, while the player is paused.
		if (isDoBonusForceMove && player.statePlayer != StatePlayer.Pause) 
		{
			UpdatetDoBonusForceMove ();
		}

        if (isCompleteInit)
        {
            UpdateDoBonusTimeSlow();

            if (player.statePlayer != StatePlayer.Dead && player.statePlayer != StatePlayer.Pause)
            {
                player.FixedUpdateCustom();
            }

            if (player.statePlayer != StatePlayer.Pause)
            {
                player.UpdateInputData(inputControl.MoveInput());
            }

            // MODE sets isMoveTunnel: the tunnel moves in menu, game and revert modes and stops on
            // pause, death and ads.
            if (isMoveTunnel)
            {
                level.UpdateCustom();
            }

            camera3D.UpdateCustom(inputControl.lookPad);
        }

        // Requested every frame in game mode, so a StopPlayerMove sent by
        // ActionOnPlayerMoveRotation is followed by StartPlayerMove on the next Update.
        if (currentMode == Mode.Game)
			CAMERA (MoveCamera.StartPlayerMove);
	}

    /// <summary>
    /// Shows an interstitial if ads are not removed, resets with true for both level.Reset flags,
    /// enters tutorial step 1 and opens the "take 15 circles" popup.
    /// </summary>
    private void StartTutorialStep1()
    {
        ADS_FullScreen_Show();

        RESET_GAME(true, true);
        STATE(StateGame.TutorialStep1);
        gui.StartTextPopupCustomTime(StatePopup.TutorialStep1_Take15Circle);
    }

    /// <summary>
    /// Closes the tutorial popup and shows the completion message once the tween returned by
    /// EndTextPopupCustomTime has finished.
    /// </summary>
    private void CompleteTurorialStep1()
    {
        DOTween.Sequence().Append(gui.EndTextPopupCustomTime()).AppendCallback(()=> { gui.MessageTutorialComplete(); });
    }

    /// <summary>
    /// Ends the tutorial run and starts a normal game at once: a reset without tutorial circles,
    /// both bonuses cleared, and the instant game state. Both the skip button and
    /// UpdateCircleTutorial (at 15 circles) come here.
    /// </summary>
    private void SkipTutorialStep1()
    {
        DOTween.Sequence().Append(gui.EndTextPopupCustomTime()).AppendCallback(() => { gui.MessageTutorialComplete(); });
        ADS_FullScreen_Show();
        RESET_GAME(true, false);

        EndBonusLifeRevert();
        EndBonusForceMove();
        STATE(StateGame.GameNewInstance);
    }

	/// <summary>
	/// Dispatches on the tag of the touched object. Cash and tutorial circles are collected; any
	/// other tag is a fatal obstacle, except in tutorial step 1, where such contacts are ignored.
	/// </summary>
	private void LogicPlayerCollision(GameObject go)
	{
        if (go.tag == "cash")
        {
            LodicPlayerCollisionTakeCash(go);
        }
        else if(go.tag == "TutorialStep1Circle")
        {
            LodicPlayerCollisionTutorialStep1Circle(go);
        }
        else
        {
            if (currentSTATE != StateGame.TutorialStep1)
            {
                LodicPlayerCollisionObstacle(go);
            }
        }
	}

    /// <summary>
    /// Circles only count while the tutorial is not marked done; otherwise the object is left in
    /// place and nothing happens.
    /// </summary>
    private void LodicPlayerCollisionTutorialStep1Circle(GameObject go)
    {
        if (!Singleton<SaveManager>.Instance.saveUse.isTutorialSkip)
        {
            gui.StoreCircleTutorial();

            Destroy(go);
            Singleton<core>.Instance.managerSound.IsPlaySoundTakeCash = true;
        }
    }

    private void LodicPlayerCollisionTakeCash(GameObject go)
    {
        // The GUI is only told to store a coin here; the saved cash changes when gui raises
        // eventTargetCash, which TakeMoneyFinal handles.
        gui.StoreMoney();

        Destroy(go);
        Singleton<core>.Instance.managerSound.IsPlaySoundTakeCash = true;
    }

    /// <summary>
    /// Handles a crash. It spawns a blood effect parented to the player and removes it after 2
    /// seconds, switches to DieDo, and then reports what was hit and which distance bucket the run
    /// reached.
    /// </summary>
    private void LodicPlayerCollisionObstacle(GameObject go)
    {
        // The prefab is loaded from Resources on every crash.
        GameObject prafabBlood = Resources.Load<GameObject>("BloodExtremeFX");
        GameObject go_Blood = Instantiate<GameObject>(prafabBlood);
        go_Blood.transform.SetParent(player.transform);
        go_Blood.transform.localPosition = Vector3.zero;
        go_Blood.transform.localScale = Vector3.one;

        DOTween.Sequence().AppendInterval(2f).AppendCallback(() =>
        {
            // Unity's overloaded null check skips an effect that has already been destroyed by
            // other code.
            if (go_Blood != null)
                Destroy(go_Blood);
        });


        Singleton<core>.Instance.managerSound.IsPlaySoundCrash = true;
		STATE(StateGame.DieDo);

        // For hits on anything other than a wall, the code walks up the hierarchy to the object
        // whose name contains "[mode_" and reports that name with "(Clone)" removed.
        if (go.tag != "Wall")
        {
            GameObject go_Obstacle = SearchRootObstacle(go);

            if (go_Obstacle != null)
            {
                AppMetrica.Instance.ReportEvent("Dead, obstacle: " + go_Obstacle.name.Replace("(Clone)", string.Empty));
            }
            else
            {
                AppMetrica.Instance.ReportEvent("Dead, obstacle: [UNKNOW, ERROR]");
            }
        }
        else
        {
            AppMetrica.Instance.ReportEvent("Dead, wall");
        }

        // Buckets include their upper bound: 200 reports "0 - 200" and 201 reports "200 - 400". A
        // score of 0 or below reports nothing.
        int distance = Singleton<SaveManager>.Instance.saveUse.scoreCurrent;

        if (distance > 0 && distance <= 200)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 0 - 200 metr");
        }
        else if (distance > 200 && distance <= 400)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 200 - 400 metr");
        }
        else if (distance > 400 && distance <= 600)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 400 - 600 metr");
        }
        else if (distance > 600 && distance <= 800)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 600 - 800 metr");
        }
        else if (distance > 800 && distance <= 1000)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 800 - 1000 metr");
        }
        else if (distance > 1000 && distance <= 1500)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 1000 - 1500 metr");
        }        
        else if (distance > 1500)
        {
            AppMetrica.Instance.ReportEvent("Dead distance 1500+ metr");
        }
    }

    /// <summary>
    /// Root obstacle objects are recognized by name alone; a null object never matches.
    /// </summary>
    private bool CheckNameRootObstacle(GameObject go)
    {
        return go != null && go.name.Contains("[mode_");
    }

    /// <summary>
    /// Recursive walk that tests the hit object first and then each ancestor. It returns the first
    /// match, or null once an object without a parent fails the test.
    /// </summary>
    private GameObject SearchRootObstacle(GameObject go)
    {
        GameObject _go = null;

        if(CheckNameRootObstacle(go))
        {
            _go = go;
        }
        else
        {
            if(go.transform.parent != null)
            {
                _go = SearchRootObstacle(go.transform.parent.gameObject);
            }
        }

        return _go;
    }

    /// <summary>
    /// Camera moves driven by the player only apply while the look pad is not held, so manual
    /// looking is not overridden.
    /// </summary>
    private void ActionOnPlayerMoveDirection()
	{
        if (!inputControl.LookPressed())
            CAMERA(MoveCamera.StartPlayerMove);
	}

	private void ActionOnPlayerMoveRotation()
	{
        if (!inputControl.LookPressed())
            CAMERA(MoveCamera.StopPlayerMove);
	}


	/// <summary>
	/// Runs when the death animation ends. It snaps the camera, then waits one frame's deltaTime
	/// before taking the screenshot for the crash window, and another before switching to Crash.
	/// </summary>
	private void ActionOnPlayerDieComplete()
	{
		CAMERA (MoveCamera.GameInstant);

        DOTween.Sequence().AppendInterval(Time.deltaTime).AppendCallback(() => { gui.SetDeadWindow(camera3D.TakeHiResShot(PHOTO_WIDTH, PHOTO_HEIGHT)); }).AppendInterval(Time.deltaTime).AppendCallback(() =>
        {
            STATE(StateGame.Crash);
            // Decrements and tests in one step: the counter goes 3, 2, 1, 0, and reaching 0 shows
            // an interstitial and refills it to 3, so the 3rd, 6th, 9th and later deaths show an
            // ad.
            if ((counter_dead -= 1) <= 0)
            {
                counter_dead = COUNT_DEAD_TO_ADS;
                ADS_FullScreen_Show();
            }
        });
    }

	private void StartBonusTimeSlow()
	{
        InitBonusTimeSlow();
	}

	/// <summary>
	/// The state switch comes after init so that Update starts calling UpdatetDoBonusLifeRevert
	/// from the next frame.
	/// </summary>
	private void StartBonusLifeRevert()
	{
        InitDoBonusLifeRevert();

        STATE(StateGame.DieRevertLife);
	}

	private void StartBonusForceMove()
	{
        InitBonusForceMove();
	}

    /// <summary>
    /// Polls every TimerCheckFocus (0.1 s) until the app has focus again, then hands over to
    /// StartAfterRewardBonusRevertLife. Killing the previous sequence keeps only one poll running.
    /// </summary>
    private void CheckFocus()
    {
        seqWaitFocusForRedward.Kill();

        seqWaitFocusForRedward = DOTween.Sequence();

        seqWaitFocusForRedward.AppendInterval(TimerCheckFocus);

        seqWaitFocusForRedward.AppendCallback(() => 
        {
            if (isFocusApplication == true)
            {
                StartAfterRewardBonusRevertLife();
            }
            else
            {
                CheckFocus();
            }
        });
    }

    /// <summary>
    /// Checks focus again and, if it is present, starts the revert after another 0.1 s delay; if
    /// focus was lost meanwhile, it goes back to polling.
    /// </summary>
    private void StartAfterRewardBonusRevertLife()
    {
        if (isFocusApplication == true)
        {
            DOVirtual.DelayedCall(0.1f, () => 
            {
                AppMetrica.Instance.ReportEvent("Use bonus bonusLifeRevert Reward");
                StartBonusLifeRevert();
            });
        }
        else
        {
            CheckFocus();
        }
    }

    /// <summary>
    /// Reward-paid handler for the life revert; the revert itself waits for app focus through
    /// CheckFocus.
    /// </summary>
    private void ActionTakeBonusLifeRevertReward()
    {
        CheckFocus();
    }

    /// <summary>
    /// Handler for eventTakeBonusRewardBreak; it clears the wait flag that UseBonusLifeRevert set
    /// before showing the video.
    /// </summary>
    private void ActionTakeBonusLifeRevertRewardBreak()
    {
        if(appodealDemo.isLifeRevertBonusWait)
            appodealDemo.isLifeRevertBonusWait = false;
    }

    #region LOGIC_REVERT_LIFF

    private float _speedNormBonusLifeRevert;



    /// <summary>
    /// Update calls UpdatetDoBonusLifeRevert only while this is true and the state is one of the
    /// two revert states.
    /// </summary>
    public bool isDoBonusLifeRevert = false;
	/// <summary>
	/// Tells whether the new-record effect has already played in this run. RESET_GAME presets it to
	/// true when the saved record is 0, so a first-ever run does not play it.
	/// </summary>
	private bool isThisGameRecord = false;

    public StateBonusLifeRevert stateDoBonusLifeRevert = StateBonusLifeRevert.None;

    /// <summary>
    /// Drives the music pitch and the player's animation speed from the rewind velocity. The
    /// animation gets the absolute value, so rewinding toward -3 still plays at a positive speed.
    /// Example: a velocity of -1.5 sets pitch -1.5 and animation speed 1.5.
    /// </summary>
    private float SpeedNormBonusLifeRevert
	{
		get{ return _speedNormBonusLifeRevert; }
		set
		{
			Singleton<core>.Instance.managerSound.PitchMusic = value; 
			player.SPEED_ANIM = Mathf.Abs(value);
			_speedNormBonusLifeRevert = value;
		}
	}

	/// <summary>
	/// Prepares the rewind. It stops the level, zeroes the velocity, asks the level how far to
	/// rewind, starts the player's revert and enters IN_UP. isDoBonusLifeRevert is cleared during
	/// setup and set again only once the distance is known.
	/// </summary>
	private void InitDoBonusLifeRevert()
	{
        stateDoBonusLifeRevert = StateBonusLifeRevert.None;
        
		isDoBonusLifeRevert = false;

		level.speed = 0f;
		velocityBonusRevertLife = 0f;

		DistanceBonusRevertLiffe = level.CalculateDistanceBonusRevert ();
			
		// A rewind shorter than LEVEL_SPEED (15) is extended by 15, so a distance of 4
		// becomes 19 and the rewind stays visible.
		if(DistanceBonusRevertLiffe < LEVEL_SPEED)
			DistanceBonusRevertLiffe +=  LEVEL_SPEED;

		isDoBonusLifeRevert = true;

		// With zero velocity, BonusLifeRevert_Move sets level.speed to 0 and leaves the distance
		// unchanged.
		player.BonusRevertLifeStart ();
        BonusLifeRevert_Move();

		PLAYER (StatePlayer.DieRevertLifeBonus);

        stateDoBonusLifeRevert = StateBonusLifeRevert.IN_UP;
    }

    /// <summary>
    /// Moves the level at the rewind velocity and spends distance; a negative velocity shrinks
    /// DistanceBonusRevertLiffe. Example: a velocity of -3 over a 0.02 s frame takes off 15 × 3 ×
    /// 0.02 = 0.9. Once the distance drops below -1, the phase switches to IN_DOWN and the state to
    /// the final revert step.
    /// </summary>
    private void BonusLifeRevert_Move()
    {
        level.speed = LEVEL_SPEED * velocityBonusRevertLife;
        DistanceBonusRevertLiffe += LEVEL_SPEED * velocityBonusRevertLife * Time.deltaTime;

        if (DistanceBonusRevertLiffe < -1f)
        {
            stateDoBonusLifeRevert = StateBonusLifeRevert.IN_DOWN;
            STATE(StateGame.DieRevertLifeStart_stepfinal);
        }
    }

    /// <summary>
    /// Handler for player.eventCompleteDieRevert. It sets isBonusRevertLife2, then chooses OUT_UP
    /// if the braking distance already covers what is left, or FLY_UP to keep rewinding.
    /// </summary>
    void CompleteDieRevert()
    {
        player.isBonusRevertLife2 = true;

        if (isCheckDistance())
        {
            stateDoBonusLifeRevert = StateBonusLifeRevert.OUT_UP;
        }
        else
        {
            stateDoBonusLifeRevert = StateBonusLifeRevert.FLY_UP;
        }
    }

    /// <summary>
    /// Rate arguments passed to SQ.ToValue in every rewind phase.
    /// </summary>
    public float accelerateINBonusRevertLife = 1f;
    public float accelerateOUTBonusRevertLife = 1f;
    public float velocityBonusRevertLife;

    /// <summary>
    /// Remaining rewind distance, in the units of LEVEL_SPEED × velocity × seconds.
    /// </summary>
    public float DistanceBonusRevertLiffe;

    /// <summary>
    /// Rewind phase machine. IN_UP drives velocity toward -3 without moving the level, FLY_UP
    /// drives toward -3 and moves, OUT_UP eases toward 0 while moving, and IN_DOWN eases toward 1,
    /// then ends the bonus and hands control back. The phases are plain ifs in sequence, so a
    /// transition lets the next phase run in the same frame.
    /// </summary>
    private void UpdatetDoBonusLifeRevert()
    {
        if (stateDoBonusLifeRevert == StateBonusLifeRevert.IN_UP)
        {
            SQ.ToValue(accelerateINBonusRevertLife, accelerateOUTBonusRevertLife, -3f, ref velocityBonusRevertLife);

            // With little distance left, braking can begin here, even before CompleteDieRevert
            // fires.
            if (isCheckDistance())
            {
                stateDoBonusLifeRevert = StateBonusLifeRevert.OUT_UP;
            }
        }

        if (stateDoBonusLifeRevert == StateBonusLifeRevert.FLY_UP)
        {
            
            BonusLifeRevert_Move();

            SQ.ToValue(accelerateINBonusRevertLife, accelerateOUTBonusRevertLife, -3f, ref velocityBonusRevertLife);

            if (isCheckDistance())
            {
                stateDoBonusLifeRevert = StateBonusLifeRevert.OUT_UP;
            }
        }

        if (stateDoBonusLifeRevert == StateBonusLifeRevert.OUT_UP)
        {
            // isChanging tells whether the value is still moving toward the target; once it
            // turns false, velocity has reached 0 and forward acceleration begins.
            bool isChanging = SQ.ToValue(accelerateINBonusRevertLife, accelerateOUTBonusRevertLife, 0f, ref velocityBonusRevertLife);
            BonusLifeRevert_Move();

            if (!isChanging)
            {
                stateDoBonusLifeRevert = StateBonusLifeRevert.IN_DOWN;
                STATE(StateGame.DieRevertLifeStart_stepfinal);
            }

        }

        if (stateDoBonusLifeRevert == StateBonusLifeRevert.IN_DOWN)
        {
            

            bool isChanging = SQ.ToValue(accelerateINBonusRevertLife, accelerateOUTBonusRevertLife, 1f, ref velocityBonusRevertLife);

            BonusLifeRevert_Move();

            if (!isChanging)
            {
                // EndBonusLifeRevert restores velocity 1 and full level speed before the player
                // and the state are set back to play.
                EndBonusLifeRevert();
                player.CompleteBonusRevertLife();
                STATE(StateGame.GameContinue);
                PLAYER(StatePlayer.Control);  
            }
        }

        Singleton<core>.Instance.managerSound.UpdateMusicSwitchTimer();

        // Applied after the phase logic, so pitch and animation speed match this frame's velocity.
        SpeedNormBonusLifeRevert = velocityBonusRevertLife;
    }

    /// <summary>
    /// Returns the rewind to idle with velocity 1, which also restores pitch 1 and animation speed
    /// 1, and puts the level back at LEVEL_SPEED. Every reset path calls it, so it must do no harm
    /// when no rewind is running.
    /// </summary>
    void EndBonusLifeRevert()
    {
        stateDoBonusLifeRevert = StateBonusLifeRevert.None;
        velocityBonusRevertLife = 1f;
        SpeedNormBonusLifeRevert = velocityBonusRevertLife;
        
        isDoBonusLifeRevert = false;
        level.speed = LEVEL_SPEED;
    }


    /// <summary>
    /// Braking-distance test, v² / (2a) scaled by LEVEL_SPEED. Example: v = -3 and a = 1 give 0.5 ×
    /// 9 × 15 = 67.5, so braking starts once 67.5 or less remains. Squaring makes the sign of the
    /// velocity irrelevant.
    /// </summary>
    bool isCheckDistance()
    {
        float distance = 0.5f / accelerateOUTBonusRevertLife * velocityBonusRevertLife * velocityBonusRevertLife * LEVEL_SPEED;

        return distance >= DistanceBonusRevertLiffe;
    }

    #endregion

    #region LOGIC_TIME_SLOW

    /// <summary>
    /// Working time-scale value; TimeScaleWrap copies it to Time.timeScale.
    /// </summary>
    private float timeScaleFloatVariable = 1f;

	/// <summary>
	/// Remaining slow-motion seconds, measured in unscaled time, 20 per charge. It is kept between
	/// presses, so a partly used charge can resume.
	/// </summary>
	private float timerBonusTimeSlow;
    private const float TIMER_SOURCE_TIME_SLOW = 20f;

    public StateBonusTimeSlow stateDoBonusTimeSlow;

    /// <summary>
    /// Starts a fresh charge: the scale begins at 1, the timer is refilled to 20 s, the icon is
    /// shown full and the state becomes IN.
    /// </summary>
    private void InitBonusTimeSlow()
    {
        timeScaleFloatVariable = 1f;
        TimeScaleWrap = timeScaleFloatVariable;

        timerBonusTimeSlow = TIMER_SOURCE_TIME_SLOW;

        gui.SetFillIconTimeSlow(timerBonusTimeSlow / TIMER_SOURCE_TIME_SLOW);

        stateDoBonusTimeSlow = StateBonusTimeSlow.IN;
    }

    private void BonusTimeSlowReset()
    {
        timeScaleFloatVariable = 1f;
        TimeScaleWrap = timeScaleFloatVariable;
        stateDoBonusTimeSlow = StateBonusTimeSlow.None;
    }

    /// <summary>
    /// Resumes the time left on the timer without spending a charge.
    /// </summary>
    private void BonusTimeSlow_Play()
    {
        stateDoBonusTimeSlow = StateBonusTimeSlow.IN;
    }

    /// <summary>
    /// Only IN or PROCESS can be released; OUT and the idle states stay as they are.
    /// </summary>
    private void BonusTimeSlow_Stop()
    {
        if (stateDoBonusTimeSlow == StateBonusTimeSlow.IN || stateDoBonusTimeSlow == StateBonusTimeSlow.PROCESS)
        {
            stateDoBonusTimeSlow = StateBonusTimeSlow.OUT;
        }
    }

    private void ButtonTimeSlowUp()
    {
        BonusTimeSlow_Stop();
    }

    private void ButtonTimeSlowDown()
    {
        UseBonusSlowTime();
    }

    /// <summary>
    /// Time-slow phase machine. IN eases the scale toward 0.5 while spending the timer, PROCESS
    /// only spends it, and OUT eases back to 1 and passes through Complete2 to None. The timer
    /// subtracts deltaTime / timeScale, which is unscaled time: at scale 0.5, a scaled delta of
    /// 0.01 s takes 0.02 s off.
    /// </summary>
    private void UpdateDoBonusTimeSlow()
    {
        if (stateDoBonusTimeSlow != StateBonusTimeSlow.None)
        {
            if (stateDoBonusTimeSlow == StateBonusTimeSlow.IN)
            {
                bool isChanging = SQ.ToValue(2f, 2f, 0.5f, ref timeScaleFloatVariable);

                // Update returns early when the time scale is 0, so this division never divides by
                // zero.
                timerBonusTimeSlow -= Time.deltaTime / Time.timeScale;

                if (timerBonusTimeSlow <= 0f)
                {
                    stateDoBonusTimeSlow = StateBonusTimeSlow.OUT;
                }
                else
                {
                    if (!isChanging)
                        stateDoBonusTimeSlow = StateBonusTimeSlow.PROCESS;
                }
            }
            else if (stateDoBonusTimeSlow == StateBonusTimeSlow.PROCESS)
            {
                timerBonusTimeSlow -= Time.deltaTime / Time.timeScale;

                if (timerBonusTimeSlow <= 0f)
                {
                    stateDoBonusTimeSlow = StateBonusTimeSlow.OUT;
                }
            }
            else if (stateDoBonusTimeSlow == StateBonusTimeSlow.OUT)
            {
                bool isChanging = SQ.ToValue(2f, 2f, 1f, ref timeScaleFloatVariable);
                

                // The timer keeps draining during OUT, so pressing again later resumes with less
                // time.
                timerBonusTimeSlow -= Time.deltaTime / Time.timeScale;

                if (!isChanging)
                {
                    stateDoBonusTimeSlow = StateBonusTimeSlow.Complete2;
                }
            }

            // Checked after the chain, so a Complete2 reached by OUT is settled in the same frame.
            if (stateDoBonusTimeSlow == StateBonusTimeSlow.Complete2)
            {
                timeScaleFloatVariable = 1f;
                TimeScaleWrap = timeScaleFloatVariable;
                
                stateDoBonusTimeSlow = StateBonusTimeSlow.None;
            }

            TimeScaleWrap = timeScaleFloatVariable;

            // With the timer spent and the bonus idle, the icon shows full if charges remain and
            // empty if not; otherwise it shows the fraction left, e.g. 5 s of 20 gives 0.25.
            if (timerBonusTimeSlow <= 0f && stateDoBonusTimeSlow == StateBonusTimeSlow.None)
            {
                timerBonusTimeSlow = 0f;
                if (Singleton<SaveManager>.Instance.saveUse.countBonusTimeSlowNew > 0)
                {
                    gui.SetFillIconTimeSlow(1f);
                }
                else
                {
                    gui.SetFillIconTimeSlow(0f);
                }
            }
            else
            {
                gui.SetFillIconTimeSlow(timerBonusTimeSlow / TIMER_SOURCE_TIME_SLOW);
            }
        }
    }    

    /// <summary>
    /// The music pitch follows the time scale, so slow motion also lowers the music. The write only
    /// happens when SQ.isAreaEps returns false for the new and current scale.
    /// </summary>
    private float TimeScaleWrap
    {
        set
        {
            if (SQ.isAreaEps(value, Time.timeScale) == false)
            {
                Singleton<core>.Instance.managerSound.PitchMusic = value;

                Time.timeScale = value;
            }
            
        }

        get
        {
            return Time.timeScale;
        }
    }

    #endregion

    #region LOGIC_FORCE_MOVE

    /// <summary>
    /// Gates both the per-frame force-move update and any second activation.
    /// </summary>
    private bool isDoBonusForceMove;
    public StateBonusForceMove stateDoBonusForceMove;

    /// <summary>
    /// Starts the dash: a 0.3 s timer, a GUI icon animation of the same length and the player's
    /// jump animation.
    /// </summary>
    private void InitBonusForceMove()
    {
        isDoBonusForceMove = true;

        stateDoBonusForceMove = StateBonusForceMove.Start;

        timer_bonus_force_move = VALUE_TIMER_BONUS_FORCE_MOVE;

        gui.StartAnimationIconForceMove(VALUE_TIMER_BONUS_FORCE_MOVE);

        player.StartAnimationJump();
    }

    /// <summary>
    /// Restores the player's speed and accelerations to 1, zeroes the velocity and stops the icon
    /// animation. BreakBonusForceMove does the same without touching the icon.
    /// </summary>
    private void EndBonusForceMove()
    {
        isDoBonusForceMove = false;

        stateDoBonusForceMove = StateBonusForceMove.None;

        player.data.SPEED = 1f;
        player.data.ACC_MOVE_IN = 1f;
        player.data.ACC_MOVE_OUT = 1f;
        velocityBonusForceMove = 0f;

        gui.BreakAnimationIconForceMove();
    }

    private void BreakBonusForceMove()
    {
        isDoBonusForceMove = false;

        stateDoBonusForceMove = StateBonusForceMove.None;

        player.data.SPEED = 1f;
        player.data.ACC_MOVE_IN = 1f;
        player.data.ACC_MOVE_OUT = 1f;
        velocityBonusForceMove = 0f;
    }

    /// <summary>
    /// Rate arguments passed to SQ.ToValue for the force-move velocity.
    /// </summary>
    public float accelerateINBonusForceMove = 1f;
    public float accelerateOUTBonusForceMove = 0.1f;

    /// <summary>
    /// Start eases toward 1 and counts down, Continue only counts down, and Stop eases toward 0 and
    /// then ends the bonus, which zeroes the velocity. The speed write at the bottom still runs in
    /// that frame and gives SPEED 1. Example: a velocity of 0.5 gives 1 + 0.5 × 9 = 5.5. The timer
    /// uses scaled deltaTime, so time slow stretches the dash.
    /// </summary>
    private void UpdatetDoBonusForceMove()
    {
        if (stateDoBonusForceMove == StateBonusForceMove.Start)
        {
            bool isChanging = SQ.ToValue(accelerateINBonusForceMove, accelerateOUTBonusForceMove, 1f, ref velocityBonusForceMove);

            timer_bonus_force_move -= Time.deltaTime;

            if (timer_bonus_force_move <= 0f)
            {
                stateDoBonusForceMove = StateBonusForceMove.Stop;
            }
            else
            {
                if (!isChanging)
                    stateDoBonusForceMove = StateBonusForceMove.Continue;
            }


        }

        if (stateDoBonusForceMove == StateBonusForceMove.Continue)
        {
            timer_bonus_force_move -= Time.deltaTime;

            if (timer_bonus_force_move <= 0f)
            {
                stateDoBonusForceMove = StateBonusForceMove.Stop;
            }
        }

        if (stateDoBonusForceMove == StateBonusForceMove.Stop)
        {
            SQ.ToValue(accelerateINBonusForceMove, accelerateOUTBonusForceMove, 0f, ref velocityBonusForceMove);

            EndBonusForceMove();
        }

        player.data.SPEED = 1f + velocityBonusForceMove * SPEED_LIMIT_BONUS_FORCE_MOVE_KOEF;
        player.data.ACC_MOVE_IN = 1f + velocityBonusForceMove * SPEED_LIMIT_BONUS_FORCE_MOVE_KOEF;
    }

    #endregion


    /// <summary>
    /// Every window change also redraws every value label.
    /// </summary>
    private void GUI(StateWindow stateWindow)
	{
        gui.LoadWindow(stateWindow);

        UpdateValueLabels ();
	}

	private void CAMERA(MoveCamera moveCamera)
	{
        camera3D.SwitchCamera(moveCamera);
	}

    [SerializeField]
    private GameObject lightPoint;
    [SerializeField]
    private GameObject lightPointGame;

    private bool _isLightForPersonMineCraft;
    /// <summary>
    /// Switches between the menu light and the in-game light; after any change, exactly one of the
    /// two objects is active.
    /// </summary>
    bool IsLightForPersonMineCraft
    {
        set
        {
            if(_isLightForPersonMineCraft != value)
            {
                _isLightForPersonMineCraft = value;

                lightPoint.SetActive(value);
                lightPointGame.SetActive(!value);
            }
        }
        get
        {
            return _isLightForPersonMineCraft;
        }
    }

    void IsLightForPersonMineCraftOn()
    {
        if (IsLightForPersonMineCraft == false)
            IsLightForPersonMineCraft = true;
    }

    void IsLightForPersonMineCraftOff()
    {
        if (IsLightForPersonMineCraft == true)
            IsLightForPersonMineCraft = false;
    }


	private void PLAYER(StatePlayer statePlayer)
	{
		player.SwitchPlayer (statePlayer);
	}

	/// <summary>
	/// Central state switch. Each case sets a window, a mode and a camera move; DieDo keeps the
	/// current window and marks the player dead instead, and the start-menu cases pick their window
	/// through SwitchStartType. A value without a case only updates the two state fields.
	/// </summary>
	private void STATE(StateGame state)
	{
		switch (state) 
		{
            case StateGame.TutorialStep1:
                GUI(StateWindow.WndTutorialStep1);
                MODE(Mode.Game);
                CAMERA(MoveCamera.Game);
                break;

            case StateGame.MainMenuInstance: 
				MODE (Mode.Menu);
				GUI(StateWindow.MainWindow);
				CAMERA(MoveCamera.MainMenuInstant);
			break;

			case StateGame.MainMenu:
				GUI (StateWindow.MainWindow);
				MODE (Mode.Menu);
				CAMERA (MoveCamera.MainMenu);
			break;

			case StateGame.StartMenuInstance :
                // The start window depends on the shown skin: owned and applied, owned but not
                // applied, or not yet bought.
                SwitchStartType();
				MODE (Mode.Menu);
				CAMERA(MoveCamera.StartMenuInstant);
			break;

			case StateGame.StartMenu:
                SwitchStartType();
                MODE (Mode.Menu);
				CAMERA(MoveCamera.StartMenu);
			break;

			case StateGame.GameNewInstance:
				GUI (StateWindow.GameWindow);
				MODE (Mode.Game);
				CAMERA (MoveCamera.GameInstant);
			break;

			case StateGame.GameNew:
				GUI (StateWindow.GameWindow);
				MODE (Mode.Game);
				CAMERA (MoveCamera.Game);
			break;

			case StateGame.GameContinue:
				GUI (StateWindow.GameWindow);
				MODE (Mode.Game);
				CAMERA (MoveCamera.Game);
			break;

			case StateGame.ADS:
				GUI (StateWindow.AdsWindow);
				MODE (Mode.ADS);
				CAMERA(MoveCamera.Pause);
			break;

			case StateGame.DieRevertLife:
                // 0 is clamped by ChangeWind to the 0.3 baseline.
                ChangeWind = 0;
                GUI(StateWindow.GameWindow);
				MODE (Mode.DieRevertLifeStart);
				CAMERA (MoveCamera.Continue);		
			break;

			case StateGame.DieRevertLifeStart_stepfinal:
                ChangeWind = 0;
                GUI(StateWindow.GameWindow);
                MODE (Mode.DieRevertLifeStart_stepfinal);
				CAMERA (MoveCamera.Continue);		
			break;

			case StateGame.DieDo:
                ChangeWind = 0;
                PLAYER (StatePlayer.Dead);
                MODE (Mode.Die);
				CAMERA (MoveCamera.Game);
			break;


			case StateGame.Crash:
                GUI (StateWindow.CrashWindow);				
				MODE (Mode.Die);
				CAMERA (MoveCamera.GameInstant);
			break;

			case StateGame.Pause:
				// Input is cleared before the player is paused.
				inputControl.Reset ();
				PLAYER (StatePlayer.Pause);
                GUI (StateWindow.PauseWindow);
				MODE (Mode.Pause);
				CAMERA(MoveCamera.Pause);
			break;
		}

		// Recorded after the switch, so code called inside the switch still sees the previous
		// currentSTATE. Play_Right relies on lastSTATE to return from a pause.
		lastSTATE = currentSTATE;
		currentSTATE = state;
	}

	/// <summary>
	/// Applies one fixed set of switches per mode: lights, flushing of collected coins and circles,
	/// air effect and wind sound, player pause, tunnel motion, input and reward polling. Game mode
	/// skips the circle flush and does not call ActionOnEventMovePlayer(false), so the
	/// forward-movement flag survives the switch into play.
	/// </summary>
	private void MODE(Mode gameMode)
	{
		switch (gameMode) 
		{
		case Mode.None: 
            IsLightForPersonMineCraftOff();
			gui.TakeAllMoney ();
            gui.TakeAllCircleTutorial();
            IsOnAirEffect = false;
            ActionOnEventMovePlayer(false);
			Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
			player.IsPause = false;
            isMoveTunnel = false;
            IsShowBannerAppodeal = true;
            inputControl.IsEnabled = false;
            IsCheckLoadReward = true;
                break;

			case Mode.Menu: 
                IsLightForPersonMineCraftOn();
                player.animatorSQ.ResetSkin();
			    gui.TakeAllMoney ();
                gui.TakeAllCircleTutorial();
                IsOnAirEffect = false;
                    ActionOnEventMovePlayer(false);
			    Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
			    player.IsPause = false;
                isMoveTunnel = true;
                IsShowBannerAppodeal = true;
                inputControl.IsEnabled = false;
                IsCheckLoadReward = true;
                break;

			case Mode.Game: 
                IsLightForPersonMineCraftOff();
                player.animatorSQ.ResetSkin();
			    gui.TakeAllMoney ();
                IsOnAirEffect = true;
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = true;
				player.IsPause = false;
                isMoveTunnel = true;
                IsShowBannerAppodeal = false;
                inputControl.IsEnabled = true;
                IsCheckLoadReward = false;

                break;

			case Mode.Pause:
                IsLightForPersonMineCraftOff();
                gui.TakeAllMoney ();
                gui.TakeAllCircleTutorial();
                 IsOnAirEffect = false;
                ActionOnEventMovePlayer(false);
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
				Singleton<core>.Instance.managerSound.PitchMusic = 1f;
				player.IsPause = true;
                isMoveTunnel = false;
                IsShowBannerAppodeal = true;
                inputControl.IsEnabled = false;
                IsCheckLoadReward = true;
                break; 

		case Mode.Die: 
                IsLightForPersonMineCraftOff();
                gui.TakeAllMoney ();
                gui.TakeAllCircleTutorial();
                 IsOnAirEffect = false;
                ActionOnEventMovePlayer(false);
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
				player.IsPause = false;
                isMoveTunnel = false;
                IsShowBannerAppodeal = true;
                inputControl.IsEnabled = false;
                IsCheckLoadReward = true;
                break;

		case Mode.DieRevertLifeStart:
                IsLightForPersonMineCraftOff();
                gui.TakeAllMoney ();
                gui.TakeAllCircleTutorial();
                 IsOnAirEffect = false;
                ActionOnEventMovePlayer(false);
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
				player.IsPause = false;
                isMoveTunnel = true;
                IsShowBannerAppodeal = true;
                inputControl.IsEnabled = false;
                IsCheckLoadReward = false;
                break;

		case Mode.DieRevertLifeStart_stepfinal: 
            IsLightForPersonMineCraftOff();
            gui.TakeAllMoney ();
            gui.TakeAllCircleTutorial();
                // Air effect and input are already on during the final rewind step, before
                // GameContinue.
                IsOnAirEffect = true;
                ActionOnEventMovePlayer(false);
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
			player.IsPause = false;
            isMoveTunnel = true;
            IsShowBannerAppodeal = true;
            inputControl.IsEnabled = true;
            IsCheckLoadReward = false;
            break;

		case Mode.ADS:
                IsLightForPersonMineCraftOff();
                gui.TakeAllMoney ();
                gui.TakeAllCircleTutorial();
                 IsOnAirEffect = false;
                ActionOnEventMovePlayer(false);
                Singleton<core>.Instance.managerSound.IsPlaySoundWindFlapping = false;
				// Ad mode pauses the player and stops polling for reward readiness.
				player.IsPause = true;
                isMoveTunnel = false;
                IsShowBannerAppodeal = false;
                inputControl.IsEnabled = false;
                IsCheckLoadReward = false;
                break;
		}

        currentMode = gameMode;
	}

    private bool isZeroCountBonusRevertLife = true;
    /// <summary>
    /// Starts as true; the setter forwards only changes to the GUI.
    /// </summary>
    private bool IsZeroCountBonusRevertLife
    {
        get { return isZeroCountBonusRevertLife; }
        set
        {
            if (isZeroCountBonusRevertLife != value)
            {
                gui.IsZeroCountBonusRevertLife = value;
                isZeroCountBonusRevertLife = value;
            }
        }
    }

    private bool isZeroCountBonusTimeSlow = true;
    private bool IsZeroCountBonusTimeSlow
    {
        get { return isZeroCountBonusTimeSlow; }
        set
        {
            if (isZeroCountBonusTimeSlow != value)
            {
                gui.IsZeroCountBonusTimeSlow = value;
                isZeroCountBonusTimeSlow = value;
            }
        }
    }

    private bool IsEnableButtonRewardBonusTimeSlow
    {
        get
        {
            return this.IsZeroCountBonusTimeSlow && this.IsAccesableGetReward && this.IsEnableGUIbyConnection && this.IsDoneRewardVideo;
        }
    }

    /// <summary>
    /// A bonus reward button is only available when the bonus count is zero, the cooldown has
    /// ended, the device is online and a video is ready.
    /// </summary>
    private bool IsEnableButtonRewardBonusLifeRevert
    {
        get
        {
            return this.IsZeroCountBonusRevertLife && this.IsAccesableGetReward && this.IsEnableGUIbyConnection && this.IsDoneRewardVideo;
        }
    }

    /// <summary>
    /// Seconds between rewarded videos.
    /// </summary>
    private const float TIMER_ACTIVE_GET_REWARD = 180f;
    

    void InitGetREward()
    {
        if (Time.time - Singleton<SaveManager>.Instance.saveUse.timeUseLastReward >= TIMER_ACTIVE_GET_REWARD)
        {
            gui.IsEnableGUIbyReward = true;
            _isAccesableGetReward = true;
        }
        else
        {
            gui.IsEnableGUIbyReward = false;
            _isAccesableGetReward = false;
        }
    }

    /// <summary>
    /// Starts as true, so a reward is available at launch; Update only counts the cooldown while
    /// this is false.
    /// </summary>
    private bool _isAccesableGetReward = true;

    /// <summary>
    /// Setting it to false stamps timeUseLastReward with Time.time; setting it to true only updates
    /// the GUI. Both act only on a change.
    /// </summary>
    public bool IsAccesableGetReward
    {
        get { return _isAccesableGetReward; }
        set
        {
            if (_isAccesableGetReward != value)
            {
                gui.IsEnableGUIbyReward = value;
                _isAccesableGetReward = value;

                if (value == false)
                {
                    Singleton<SaveManager>.Instance.saveUse.timeUseLastReward = Time.time;
                }
            }
        }
    }

    private bool isFirstApplySettins;

    /// <summary>
    /// Every STATE call overwrites lastSTATE, including the call that enters Pause, so resuming
    /// returns to the state that was active before the pause.
    /// </summary>
    public StateGame lastSTATE;
	public StateGame currentSTATE;
	private Mode currentMode;

    private bool isShowingFullScreenADS;
    /// <summary>
    /// Checked first in ActionOnActionButton; while it is true, every button press is ignored.
    /// </summary>
    private bool isDisableGUI;

	/// <summary>
	/// Handler for player.eventMovePlayer, also called by MODE; it mirrors forward movement into
	/// isStatePlayerMoveForward and the force-move icon.
	/// </summary>
	void ActionOnEventMovePlayer(bool value)
	{
		if (value == true) 
		{
			isStatePlayerMoveForward = value;
            gui.IsActiveIconForceMove = true;
		} 
		else 
		{
			isStatePlayerMoveForward = value;
            gui.IsActiveIconForceMove = false;
		}
	}

    /// <summary>
    /// Ends time slow at once, drops the remaining seconds and refreshes the icon and the count.
    /// </summary>
    void BreakBonusTimeSlow()
    {
        timeScaleFloatVariable = 1f;
        TimeScaleWrap = timeScaleFloatVariable;
        timerBonusTimeSlow = 0f;
        SetCounterBonuTimeSlow();
        stateDoBonusTimeSlow = StateBonusTimeSlow.None;
    }

    bool isCompleteInit;

    /// <summary>
    /// Deaths left before the next interstitial.
    /// </summary>
    int counter_dead;

    private bool isMoveTunnel;

    /// <summary>
    /// Common reset: ends the rewind and time slow, snaps the player to the start, rebuilds the
    /// level with the two flags, zeroes the score and tutorial circles, and resets the wind. Force
    /// move is not ended here; callers that need that call EndBonusForceMove themselves.
    /// </summary>
    private void RESET_GAME(bool flagIsObstacleInLevel = false, bool isTutorialCircleGenerate = false)
    {
        EndBonusLifeRevert();
        BreakBonusTimeSlow();

        PLAYER (StatePlayer.StartInstant);
		level.Reset (flagIsObstacleInLevel, isTutorialCircleGenerate);
        ResetScoreCurrent ();
        ChangeWind = 0f;
        isThisGameRecord = Singleton<SaveManager>.Instance.saveUse.scoreRecord == 0;
    }

    private void SwitchStartType()
    {
        if (player.animatorSQ.IsDoneBuy())
        {
            if (player.animatorSQ.IsCurrentSelection())
            {
                GUI(StateWindow.StartWindow);
            }
            else
            {
                GUI(StateWindow.StartWindowUse);
            }
        }
        else
        {
            GUI(StateWindow.StartWindowBuy);
        }
    }

    /// <summary>
    /// Only indexes 0 to 2 have keys here; any other index leaves nameBuySkinPlayer unchanged.
    /// </summary>
    private void UpdateSkinNameInPopup()
    {
        int skin = player.animatorSQ.GetCurrentIndexSkin();

        if (skin == 0)
        {
            gui.nameBuySkinPlayer = TLabelLocalize.Instance.GetTextByKey("GANGSTER");
        }
        else if (skin == 1)
        {
            gui.nameBuySkinPlayer = TLabelLocalize.Instance.GetTextByKey("CJ");
        }
        else if (skin == 2)
        {
            gui.nameBuySkinPlayer = TLabelLocalize.Instance.GetTextByKey("STICKMAN");
        }
    }

    /// <summary>
    /// Single handler for every GUI button; last and current are the previous and current windows
    /// and decide what Menu, Cash, Yes and ButtonToShop do.
    /// </summary>
    private void ActionOnActionButton (GUI_Item btn, WindowState last, WindowState current)
	{
        if (isDisableGUI == true)
        {
            return;
        }

		switch (btn.type)
		{
			case TypeItem.Start:

                if(isFirstApplySettins == false)
                {
                    isFirstApplySettins = true;
                }

                // Full reset with the level's obstacle flag set and no tutorial circles, then the
                // non-instant new-game state.
                RESET_GAME (true, false);
				EndBonusLifeRevert ();
				EndBonusForceMove ();
                
				STATE (StateGame.GameNew);

                AppMetrica.Instance.ReportEvent("Click Button: Start");

            break;

            case TypeItem.LeftArrow:
                player.animatorSQ.SkinBack();
                SwitchStartType();
                break;

            case TypeItem.RightArrow:
                player.animatorSQ.SkinNext();
                SwitchStartType();
                break;

            case TypeItem.UseButtonSkin:
                player.animatorSQ.ApplySkin();

                AppMetrica.Instance.ReportEvent("Use Skin: " + ((SkinType)player.animatorSQ.GetCurrentIndexSkin()).ToString());

                SwitchStartType();
                break;

            case TypeItem.BuyButtonSkin:
                // Cash decides between the confirm popup and the need-cash window, which shows the
                // shortfall, e.g. 500 - 320 = 180.
                if (PRICE_SKIN <= Singleton<SaveManager>.Instance.saveUse.countCash )
                {
                    UpdateSkinNameInPopup();
                    GUI(StateWindow.BuySkinPlayer);
                }
                else
                {
                    gui.SetNeedCashWnd(PRICE_SKIN - Singleton<SaveManager>.Instance.saveUse.countCash);
                    GUI(StateWindow.WndNeedCash);
                }
                break;
           
            // Goes to the start menu if the tutorial is done; otherwise it opens tutorial step 1.
            case TypeItem.Play_Left:

                if (Singleton<SaveManager>.Instance.saveUse.isTutorialSkip)
                {
                    STATE(StateGame.StartMenu);

                    AppMetrica.Instance.ReportEvent("Click Button: Play_Left");
                    ADS_FullScreen_Show();
                }
                else
                {
                    AppMetrica.Instance.ReportEvent("Click Button: Play_Left Open TutorialStep1");
                    StartTutorialStep1();
                }

                break;


            case TypeItem.TutorialSkip:
                AppMetrica.Instance.ReportEvent("Click Button: SKIP_tutorial");
                Singleton<SaveManager>.Instance.saveUse.isTutorialSkip = true;
                SkipTutorialStep1();               
                break;




            case TypeItem.Replay:

				AppMetrica.Instance.ReportEvent("Click Button: Replay_dead");

                RESET_GAME(true, false);

				EndBonusLifeRevert ();
				EndBonusForceMove ();

				STATE (StateGame.GameNewInstance);

			break;

			case TypeItem.Options: GUI (StateWindow.Settings); break;

			// Offline shows the internet prompt. Online opens the browser and blocks repeats for 5
			// seconds.
			case TypeItem.MoreGames:

                if (Connections == false)
                {
                    gui.TurnInternet();
                }
                else
                {
                    if (isBlockMoreGames == true)
                    {
                        gui.MessageNeedWait();
                    }
                    else if (isBlockMoreGames == false)
                    {
                        isBlockMoreGames = true;
                        seqMoreGames = DOTween.Sequence();
                        seqMoreGames.AppendInterval(5f).AppendCallback(() => { isBlockMoreGames = false; });

                        PromoSDK._instance.OpenBrowser("More Games");
                    }
                }

				break;

			// The meaning depends on the window: from pause or crash it resets and requests an
			// interstitial, and from the three start windows it only returns to the main menu.
			case TypeItem.Menu:

				if(current.stateWindow == StateWindow.PauseWindow)
				{
					RESET_GAME (false, false);

					STATE(StateGame.StartMenu);

                    ADS_FullScreen_Show();

                    EndBonusLifeRevert ();
					EndBonusForceMove ();

					break;
				}
               else  if (current.stateWindow == StateWindow.StartWindow)
                {
                    STATE(StateGame.MainMenu);
                    break;
                }
                else  if (current.stateWindow == StateWindow.StartWindowBuy)
                {
                    STATE(StateGame.MainMenu);
                    break;
                }
                else if (current.stateWindow == StateWindow.StartWindowUse)
                {
                    STATE(StateGame.MainMenu);
                    break;
                }
				else if(current.stateWindow == StateWindow.CrashWindow)
				{
                    RESET_GAME (false, false);

					gui.NotionOff ();
					STATE(StateGame.StartMenuInstance);

					ADS_FullScreen_Show();

                    EndBonusLifeRevert ();
					EndBonusForceMove ();

					break;
				}

				break;

			case TypeItem.Back:
				gui.LoadLastWindow ();
			break;

			case TypeItem.BackWhite:
				gui.LoadLastWindow ();
			break;


			case TypeItem.Cash:
				if(current.stateWindow == StateWindow.PauseWindow)
				{
					GUI (StateWindow.CashWindow);

					AppMetrica.Instance.ReportEvent("Go to Donut Window");

					break;
				}
                else if (current.stateWindow == StateWindow.StartWindow)
                {
                    GUI(StateWindow.CashWindow);

                    AppMetrica.Instance.ReportEvent("Go to Donut Window");

                    break;
                }
                else if (current.stateWindow == StateWindow.StartWindowBuy)
                {
                    GUI(StateWindow.CashWindow);

                    AppMetrica.Instance.ReportEvent("Go to Donut Window");

                    break;
                }
                else if (current.stateWindow == StateWindow.StartWindowUse)
                {
                    GUI(StateWindow.CashWindow);

                    AppMetrica.Instance.ReportEvent("Go to Donut Window");

                    break;
                }

                break;

			case TypeItem.BonusLife:
				if(PRICE_BONUS_LIFEREVERT <= Singleton<SaveManager>.Instance.saveUse.countCash)
				{
					GUI (StateWindow.BuyLifeBonus);
				}
				else
				{
					gui.SetNeedCashWnd (PRICE_BONUS_LIFEREVERT - Singleton<SaveManager>.Instance.saveUse.countCash);
					GUI (StateWindow.WndNeedCash);
				}
			break;

			case TypeItem.BonusTime:
				if(PRICE_BONUS_TIMESLOW <= Singleton<SaveManager>.Instance.saveUse.countCash)
				{
					GUI (StateWindow.BuyTimeBonus);
				}
				else
				{
					gui.SetNeedCashWnd (PRICE_BONUS_TIMESLOW - Singleton<SaveManager>.Instance.saveUse.countCash);
					GUI (StateWindow.WndNeedCash);
				}
			break;

			case TypeItem.BonusForceMoveBuy:
				if(PRICE_BONUS_FORCEMOVE <= Singleton<SaveManager>.Instance.saveUse.countCash)
				{
					GUI (StateWindow.BuyForceMoveBonus);
				}
				else
				{
					gui.SetNeedCashWnd (PRICE_BONUS_FORCEMOVE - Singleton<SaveManager>.Instance.saveUse.countCash);
					GUI (StateWindow.WndNeedCash);
				}
			break;




			case TypeItem.No :
				ClosePopup ();
			break;

			case TypeItem.Yes :
				if (current.stateWindow == StateWindow.BuyLifeBonus)
				{
					ClickButtonYesInBuyLifeBonus ();
				}
				else if (current.stateWindow == StateWindow.BuyTimeBonus)
				{
					ClickButtonYesInBuyTimeBonus ();
				}
				else if (current.stateWindow == StateWindow.BuyForceMoveBonus)
				{
					ClickButtonYesInBuyForceMoveBonus ();
                }
                else if (current.stateWindow == StateWindow.BuySkinPlayer)
                {
                    ClickButtonYesInBuySkinPlayer();
                }
                break;






			case TypeItem.Pause:
				STATE (StateGame.Pause);
			break;

			// Resumes the player, then re-enters the state saved when Pause was entered.
			case TypeItem.Play_Right:
				PLAYER (StatePlayer.Continue);
				STATE (lastSTATE);
			break;

            case TypeItem.Buy50:
				purchaser.BuyConsumable1();
			break;

			case TypeItem.Buy150:
				purchaser.BuyConsumable2 ();
			break;

			case TypeItem.Buy500:
                purchaser.BuyConsumable3();
			break;

			case TypeItem.Ads :

                if (Connections == false)
                {
                    gui.TurnInternet();
                }
                else
                {
                    purchaser.BuyNonConsumable();
                }

			break;

            // From the need-cash window, the window beneath it is loaded first, and the shop is
            // then opened from there.
            case TypeItem.ButtonToShop:
                if (current.stateWindow == StateWindow.WndNeedCash)
                {
                    GUI(last.stateWindow);
                }
                GUI(StateWindow.CashWindow);        
                break;

            // Offline shows the internet prompt. During the cooldown, or with no video ready, the
            // player is told to wait; otherwise the video is requested.
            case TypeItem.BuyReward:

                if (Connections == false)
                {
                    gui.TurnInternet();
                }
                else
                {
                    if (IsAccesableGetReward == false)
                    {
                        gui.MessageNeedWait();
                    }
                    else if (IsDoneRewardVideo == false)
                    {
                        gui.MessageNeedWait();
                    }
                    else if (Connections == true && IsAccesableGetReward == true && IsDoneRewardVideo == true)
                    {

                        if (current.stateWindow == StateWindow.WndNeedCash)
                        {
                            GUI(last.stateWindow);
                        }
                        AppMetrica.Instance.ReportEvent("Click Reward Cash 50");

                        ADS_FullScreen_Show_Reward();
                    }
                }
                break;

            case TypeItem.DeadBonusLife:
				UseBonusLifeRevert ();
			break;

			case TypeItem.GameBonusForceMove:
				UseBonusForceMove ();
			break;

            // The leaderboard only opens for an authenticated local user while online; otherwise
            // the press does nothing.
            case TypeItem.Stats:
                if (Social.localUser.authenticated && Connections == true)
                {
                    Social.ShowLeaderboardUI();
                }
                break;
		}
	}

    /// <summary>
    /// Blocked during the rewind. A charge is spent only when the timer is empty; a partly used
    /// charge resumes instead, and with neither, the GUI shows the no-bonus indicator.
    /// </summary>
    void UseBonusSlowTime()
    {
        if (currentSTATE == StateGame.DieRevertLife || currentSTATE == StateGame.DieRevertLifeStart_stepfinal)
		{
			return;
		}

        if (Singleton<SaveManager>.Instance.saveUse.countBonusTimeSlowNew > 0 && timerBonusTimeSlow <= 0f)
        {
            AppMetrica.Instance.ReportEvent("Use bonus bonusTimeSlow");
            UpdateCounterBonusTimeSlow(-1);
            StartBonusTimeSlow();
        }
        else if (timerBonusTimeSlow > 0f)
        {
            BonusTimeSlow_Play();
        }
        else
        {
            gui.StartIndication_NOT_BonusSlowTime();
        }
    }

	/// <summary>
	/// Order of preference: an owned charge, then a reward video if its button conditions hold, and
	/// otherwise the no-bonus indicator. The video path sets isLifeRevertBonusWait, and the revert
	/// comes later through ActionTakeBonusLifeRevertReward and CheckFocus.
	/// </summary>
	void UseBonusLifeRevert()
	{
        if (Singleton<SaveManager>.Instance.saveUse.countBonusLifeRevert > 0)
        {
            AppMetrica.Instance.ReportEvent("Use bonus bonusLifeRevert");

            UpdateCounterBonusLifeRevert(-1);
            StartBonusLifeRevert();
        }
        else if(IsEnableButtonRewardBonusLifeRevert)
        {
            appodealDemo.isLifeRevertBonusWait = true;
            ADS_FullScreen_Show_Reward();
        }
        else
        {
            gui.StartIndication_NOT_BonusRevertLife();
        }
	}

	/// <summary>
	/// Refused during the rewind and while a dash is running; it then needs forward movement and a
	/// charge.
	/// </summary>
	void UseBonusForceMove()
	{
		if (currentSTATE == StateGame.DieRevertLife || currentSTATE == StateGame.DieRevertLifeStart_stepfinal)
		{
			return;
		}

		if (isDoBonusForceMove == true)
		{
			return;
		}

		if (isStatePlayerMoveForward) 
		{			
			if (Singleton<SaveManager>.Instance.saveUse.countBonusForceMove > 0)
			{
                AppMetrica.Instance.ReportEvent("Use bonus bonusForceMove");

                UpdateCounterBonusForceMove(-1);
				StartBonusForceMove();
			}
			else
			{
				gui.StartIndication_NOT_BonusMoveForce();
			}
		} 
		else 
		{
			gui.BonusForceMoveNeedMove ();
		}
	}

	/// <summary>
	/// The price is checked again on confirm; the popup closes whether or not the purchase
	/// happened.
	/// </summary>
	private void ClickButtonYesInBuyLifeBonus()
	{
		if(PRICE_BONUS_LIFEREVERT <= Singleton<SaveManager>.Instance.saveUse.countCash)
		{
            AppMetrica.Instance.ReportEvent("Buy bonus bonusLifeRevert");

            UpdateCash(-PRICE_BONUS_LIFEREVERT);
			UpdateCounterBonusLifeRevert(1);

			ClosePopup ();

		}
		else
		{
            ClosePopup();
		}
	}

    /// <summary>
    /// Skin price in cash, used by the buy button and the confirm handler.
    /// </summary>
    private int PRICE_SKIN = 500;

	private void ClickButtonYesInBuyTimeBonus()
	{
		if(PRICE_BONUS_TIMESLOW <= Singleton<SaveManager>.Instance.saveUse.countCash)
		{
            AppMetrica.Instance.ReportEvent("Buy bonus bonusTimeSlow");

            UpdateCash(-PRICE_BONUS_TIMESLOW);

			UpdateCounterBonusTimeSlow(1);
			ClosePopup ();
		}
		else
		{
            ClosePopup();
		}
	}

	private void ClickButtonYesInBuyForceMoveBonus()
	{
		if(PRICE_BONUS_FORCEMOVE <= Singleton<SaveManager>.Instance.saveUse.countCash)
		{
            AppMetrica.Instance.ReportEvent("Buy bonus bonusForceMove");

            UpdateCash(-PRICE_BONUS_FORCEMOVE);

			// Buying adds 10 charges, unlike the other bonuses, which add 1.
			UpdateCounterBonusForceMove(10);
			ClosePopup ();
		}
		else
		{
            ClosePopup();
		}
	}

    /// <summary>
    /// Buys the shown skin, switches to it and redraws the start window for an owned skin.
    /// </summary>
    private void ClickButtonYesInBuySkinPlayer()
    {
        if (PRICE_SKIN <= Singleton<SaveManager>.Instance.saveUse.countCash)
        {
            AppMetrica.Instance.ReportEvent("Buy Skin: " + ((SkinType)player.animatorSQ.GetCurrentIndexSkin()).ToString());

            UpdateCash(-PRICE_SKIN);
            player.animatorSQ.SetBuy();

            player.animatorSQ.SwitchSkin();
            ClosePopup();

            SwitchStartType();
        }
        else
        {
            ClosePopup();
        }
    }

	private void ClosePopup()
	{
		gui.LoadLastWindow ();
	}

	/// <summary>
	/// Pays VIDEO_CASH_REWARD into the saved cash and reports the reward.
	/// </summary>
	void ActionOnEventMoneyReward()
	{
		UpdateCash (VIDEO_CASH_REWARD);
        AppMetrica.Instance.ReportEvent("Get Reward Cash 20");
	}

	private void TakeMoneyFinal (int value)
	{
		UpdateCash (value);
	}

    private void TakeCircleTUtorialFinal(int value)
    {
        UpdateCircleTutorial(value);
    }

    private int circleTutorial;

	void BuyCash(int value)
	{
		UpdateCash (value);
	}

	/// <summary>
	/// Every cash change goes through here; callers check the price before they subtract.
	/// </summary>
	void UpdateCash(int value)
	{
        Singleton<SaveManager>.Instance.saveUse.countCash += value;
        SetCash ();
	}

    /// <summary>
    /// Counts tutorial circles for the current run. At 15 it marks the tutorial done, reporting
    /// completion only the first time, and starts a normal game through SkipTutorialStep1.
    /// </summary>
    void UpdateCircleTutorial(int value)
    {
        circleTutorial += value;

        SetCircleTutorial();

        if (circleTutorial >= 15)
        {
            if (Singleton<SaveManager>.Instance.saveUse.isTutorialSkip == false)
            {
                AppMetrica.Instance.ReportEvent("Complete Tutorial");

                Singleton<SaveManager>.Instance.saveUse.isTutorialSkip = true;
            }
            SkipTutorialStep1();
        }

    }

	void UpdateCounterBonusLifeRevert(int value)
	{
        Singleton<SaveManager>.Instance.saveUse.countBonusLifeRevert += value;
        SetCounterBonusLifeRevert ();
	}

	void UpdateCounterBonusTimeSlow(int value)
	{
        Singleton<SaveManager>.Instance.saveUse.countBonusTimeSlowNew += value;
        SetCounterBonuTimeSlow ();
	}

	void UpdateCounterBonusForceMove(int value)
	{
        Singleton<SaveManager>.Instance.saveUse.countBonusForceMove += value;
        SetCounterBonusForceMove ();
	}

	/// <summary>
	/// Handler for level.onEventScore, ignored outside game and first-step rewind modes. Beating
	/// the saved record plays the record effect once per run and stores the new record at once. The
	/// current score is saved and drawn only when it changes.
	/// </summary>
	void UpdateScore(int value)
	{
		if((currentMode == Mode.Game || currentMode == Mode.DieRevertLifeStart) == false)
		{
			return;
		}

		if(value > Singleton<SaveManager>.Instance.saveUse.scoreRecord)
		{
			if(isThisGameRecord == false)
			{
				gui.PlayYoySetRecord ();
				isThisGameRecord = true;
			}

			if(value > Singleton<SaveManager>.Instance.saveUse.scoreRecord)
			{
                Singleton<SaveManager>.Instance.saveUse.scoreRecord = value;
			}
		}

		if(value != lastScoreCurrent)
		{
			lastScoreCurrent = value;
            Singleton<SaveManager>.Instance.saveUse.scoreCurrent = value;
			SetScoreCurrent ();
		}

	}

	int lastScoreCurrent = 0;

	/// <summary>
	/// Also clears the tutorial circle count, so each run collects from 0.
	/// </summary>
	void ResetScoreCurrent()
	{
		lastScoreCurrent = 0;
        circleTutorial = 0;
        Singleton<SaveManager>.Instance.saveUse.scoreCurrent = 0;

		SetScoreCurrent ();
        SetCircleTutorial();
	}

	/// <summary>
	/// First label pass, run from StartLogicGame.
	/// </summary>
	void InitStartValueLabels()
	{
		SetCash ();
        SetCircleTutorial();

		ResetScoreCurrent ();
		SetScoreRecord ();
		SetCounterBonusLifeRevert ();
		SetCounterBonuTimeSlow ();
		SetCounterBonusForceMove ();
	}

	private void UpdateValueLabels()
	{
		SetCash ();
        SetCircleTutorial();
		SetScoreCurrent ();
		SetScoreRecord ();
		SetCounterBonusLifeRevert ();
		SetCounterBonuTimeSlow ();
		SetCounterBonusForceMove ();
	}

	void SetCash ()
	{
        gui.UpdateLabelCash(string.Empty + Singleton<SaveManager>.Instance.saveUse.countCash);
	}

    void SetCircleTutorial()
    {
        gui.UpdateLabelCircleTutorial(string.Empty + circleTutorial);
    }

    void SetScoreCurrent()
	{
        gui.UpdateLabelScoreCurrent(string.Empty + Singleton<SaveManager>.Instance.saveUse.scoreCurrent);
	}

    void SetScoreRecord()
    {
        gui.UpdateLabelScoreRecord(Singleton<SaveManager>.Instance.saveUse.scoreRecord.ToString());
    }

	/// <summary>
	/// Also updates the zero-count flag that the life-revert reward button depends on.
	/// </summary>
	void SetCounterBonusLifeRevert()
	{
		IsZeroCountBonusRevertLife = Singleton<SaveManager>.Instance.saveUse.countBonusLifeRevert == 0;

        gui.UpdateLabelBonusRevertLife(Singleton<SaveManager>.Instance.saveUse.countBonusLifeRevert + string.Empty);
    }

	/// <summary>
	/// With a charge in progress, the icon shows the fraction of time left, e.g. 12 s gives 0.6;
	/// otherwise it shows full if charges remain and empty if none do.
	/// </summary>
	void SetCounterBonuTimeSlow()
	{
        if(Singleton<SaveManager>.Instance.saveUse.countBonusTimeSlowNew > 0)
        {
             if (timerBonusTimeSlow > 0f)
            {
                gui.SetFillIconTimeSlow(timerBonusTimeSlow / TIMER_SOURCE_TIME_SLOW);
            }
            else
            {
                gui.SetFillIconTimeSlow(1f);
            }
        }
        else
        {
             if (timerBonusTimeSlow > 0f)
            {
                gui.SetFillIconTimeSlow(timerBonusTimeSlow / TIMER_SOURCE_TIME_SLOW);
            }
            else
            {
                gui.SetFillIconTimeSlow(0f);
            }
        }

        gui.UpdateLabelBonusSlowTime(Singleton<SaveManager>.Instance.saveUse.countBonusTimeSlowNew + string.Empty);
    }

	void SetCounterBonusForceMove()
	{
        gui.UpdateLabelBonusForceMove(Singleton<SaveManager>.Instance.saveUse.countBonusForceMove + string.Empty);
    }


}
