/*
 * Flies a player object one physics step at a time. Input axes become yaw, pitch and roll angles
 * and a flat velocity, each eased through SQ helpers with state kept in a PhysicSQ instance, and
 * the result also drives an animation blend, a wind sound mix and a wind effect event. Init must
 * run first: it creates that data object and subscribes to the detectors, and the pause and
 * animation speed properties read and write it. SwitchPlayer moves between start, control, dead,
 * pause and continue states. A revive bonus runs a timed DOTween chain and holds FixedUpdateCustom
 * out of normal movement until CompleteBonusRevertLife.
 */
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(ColliderDetection))]
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    CapsuleCollider capsuleCollider;
    [SerializeField]
    private ColliderDetection colliderDetection;
    [SerializeField]
    private ColliderDetection colliderDetectionBonus;
    [SerializeField]
    Animator animator;
    [SerializeField]
    private AnimatorScript animatorScript;

    public AnimatorSQ animatorSQ;
    public bool isStartPlayBack = false;
    /// <summary>
    /// Previous position, used by GetVelocity to measure velocity. ResetMove sets it to zero, so
    /// the first step after a reset measures from the origin, and the clamp in GetVelocity limits
    /// that jump.
    /// </summary>
    Vector3 last_position;

    // inputX полярное направление. отклонение на лево и на право (по горизонтальной оси)
    public float inputX;
    // inputZ угол подъема
    public float inputZ;


    Vector3 inputVec = Vector3.zero;
    /// <summary>
    /// Blend value eased toward the squared input magnitude while flying forward and toward 0
    /// otherwise. It goes to the animator "Move" float, the sound mix and the wind event.
    /// </summary>
    float value_mix_animation;

    public StatePlayer statePlayer;
    public bool isBonusRevertLife = false;

    public bool _isPause = false;
    /// <summary>
    /// Easing accumulators used only while the revive bonus levels the X and Z rotation.
    /// </summary>
    private float lookAtX, lookAtY, lookAtZ;
    public float _speed_anim = 1;
    public bool isBonusRevertLife2 = false;

    CameraOperator cameraOperator;
    InputControl input_control;

    public PhysicSQ data;
    public event Action onEventMoveRotation;
    public event Action onEventMoveDirection;
    public event Action onEventDieComplete;
    public event Action<GameObject> onEventContact;
    public Action<int> eventUpdateCurrentSkin;
    public void StartAnimationJump()
    {
        animatorSQ.animator.SetTrigger("New Trigger");
    }
    public event Action eventCompleteDieRevert;
    void ActionOnEventUpdateCurrentSkin(int index)
    {
        if (eventUpdateCurrentSkin != null)
            eventUpdateCurrentSkin(index);
    }

    public void Init(InputControl input, CameraOperator camera)
    {
        // Calling Init more than once subscribes each handler again, so every event fires once per
        // extra call.
        colliderDetectionBonus.onEvent += ManagerBonusCatch;
        colliderDetection.onEvent += SendEventContact;
        animatorSQ.eventUpdateCurrentSkin +=ActionOnEventUpdateCurrentSkin;
        cameraOperator = camera;
        input_control = input;
        // IsPause, SPEED_ANIM and ResetMove all dereference data, so they throw before Init has
        // run.
        data = new PhysicSQ();

    }
    void ManagerBonusCatch(GameObject go)
    {

        // Only objects tagged "cash" are pulled, in 0.05 seconds, to the main detector's position.
        // Other contacts on the bonus detector are ignored.
        if (go.tag == "cash")
        {
            go.transform.DOMove(colliderDetection.transform.position, 0.05f);
        }

    }
    void SendEventContact(GameObject go)
    {
        if (onEventContact != null)
            onEventContact(go);
    }
    private StatePlayer lastStatePlayer;
    /// <summary>
    /// Pause and Continue return early, so lastStatePlayer keeps the state from before the pause and
    /// Continue restores it.
    /// </summary>
    public void SwitchPlayer(StatePlayer _statePlayer)
    {
        var curState = _statePlayer;
        switch (_statePlayer)
        {
            case StatePlayer.StartInstant:
                IsPause = false;
                // StartInstant resets the transform, clears any revive bonus and rebinds the
                // animator. It then jumps to Control, so the stored state is Control and not
                // StartInstant.
                transform.localPosition = Vector3.zero;
                transform.eulerAngles = Vector3.zero;
                CompleteBonusRevertLife();
                ResetMove();
                animatorSQ.animator.Rebind();
                animatorSQ.animator.SetBool("Die", false);
                animatorSQ.animator.SetFloat("Move", 0);
                curState = StatePlayer.Control;
                goto case StatePlayer.Control;

            case StatePlayer.Dead:
                IsPause = false;
                IsOnColliders = false;
                // Keeps yaw and roll and zeroes pitch.
                transform.eulerAngles = new Vector3(0, transform.localEulerAngles.y, transform.localEulerAngles.z);
                transform.localPosition = transform.localPosition;
                animatorSQ.animator.SetBool("Die", true);
                // Fires onEventDieComplete one second later. The sequence is not kept, so a later
                // state change does not cancel it.
                DOTween.Sequence().AppendInterval(1).AppendCallback(() =>
                {
                    if (onEventDieComplete != null)
                        onEventDieComplete();
                });
                goto default;

            case StatePlayer.Pause:

                IsPause = true;
                // Writes Pause into statePlayer without updating lastStatePlayer.
                statePlayer = curState;
                return;
            case StatePlayer.Control:

                IsPause = false;
                goto default;
            case StatePlayer.DieRevertLifeBonus:
                // Pauses the animator like Pause does, but records this state through default, so
                // Continue later returns to it.
                IsPause = true;
                goto default;

            case StatePlayer.Continue:
                IsPause = false;
                statePlayer = lastStatePlayer;
                return;
            default:
                statePlayer = curState;
                break;
        }

        lastStatePlayer = statePlayer;
    }
    public bool IsPause
    {
        get
        {
            // Reads the multiplier in data rather than _isPause, so this is true whenever the
            // multiplier is exactly 0.
            return SPEED_PAUSE_KOEF == 0;

        }
        set
        {
            // The change is applied only when the value differs from _isPause, so repeated calls
            // with the same value do nothing.
            if (_isPause != value)
            {
                if (value)
                {

                    SPEED_PAUSE_KOEF = 0;
                    SPEED_ANIM_UPDATE();
                    _isPause = value;
                    // On pause, the normalized velocity is copied into VelocityLast.
                    data.VelocityLast = data.normVecVelocity;
                }
                else
                {
                    SPEED_PAUSE_KOEF = 1;
                    SPEED_ANIM_UPDATE();
                    _isPause = value;
                }
            }
        }
    }
    void SPEED_ANIM_UPDATE()
    {
        SPEED_ANIM = _speed_anim;
    }
    public float SPEED_ANIM
    {
        get
        {
            return _speed_anim;
        }
        set
        {
            _speed_anim = value;
            // Animator speed is the stored speed times the pause multiplier. For example, a speed
            // of 1.5 gives 0 while paused and 1.5 after resuming, and the stored 1.5 is kept
            // throughout.
            animatorSQ.animator.speed = value * data._speedPauseKoef;
        }
    }
    float SPEED_PAUSE_KOEF
    {
        set
        {
            data._speedPauseKoef = value;
        }
        get
        {
            return data._speedPauseKoef;
        }
    }
    public void BonusRevertLifeStart()
    {
        IsOnColliders = false;
        ResetMove();
        // The first callback, one frame later, sets Move to 0 and raises BonusRevertLife. The next
        // frame clears Die and starts playback, and 1.2 seconds later the playback completes. The
        // frame delay is captured when this call runs.
        seqAnimFix = DOTween.Sequence();
        seqAnimFix.AppendInterval(Time.deltaTime).AppendCallback(() =>
            {
                animatorSQ.animator.SetFloat("Move", 0);
                animatorSQ.animator.SetBool("BonusRevertLife", true);
            })
            .AppendInterval(Time.deltaTime).AppendCallback(() =>
            {
                isStartPlayBack = true;
                animatorSQ.animator.SetBool("Die", false);

            })
            .AppendInterval(1.2f).AppendCallback(() =>
               {
                   CompletePlaybackBonusRevertLife();
               });
        // Set at once, so FixedUpdateCustom skips normal movement from the next step.
        isBonusRevertLife = true;
    }
    public bool IsOnColliders
    {
        set
        {

            // Write-only. It toggles the capsule and the GameObjects of both detectors together.
            capsuleCollider.enabled = value;

            colliderDetection.gameObject.SetActive(value);
            colliderDetectionBonus.gameObject.SetActive(value);
        }

    }
    void ResetMove()
    {
        last_position = Vector3.zero;
        data.VelocityLast = Vector3.zero;

        lookAtX = 0;
        lookAtY = 0;
        lookAtZ = 0;
        inputX = 0;
        inputZ = 0;
        data.ang_pitch_norm = 0;
        value_mix_animation = 0;
        data.reactive_move_main = 0;
        data.reactive_move_main_velocity = 0;
        data.reactive_move_forward = 0;
        data.reactive_move_forward_velocity = 0;
        data.reactive_move_side = 0;
        data.reactive_move_side_velocity = 0;
        data.ang_roll_norm = 0;
        data.velocity_yaw_norm = 0;
        data.velocity_pitch_norm = 0;
        data.velocity_roll_norm = 0;
    }
    public void CompletePlaybackBonusRevertLife()
    {
        // The flag, set by the revive sequence, makes eventCompleteDieRevert fire at most once for
        // each playback start, whether the sequence or an outside caller reaches here first.
        if (isStartPlayBack)
        {
            isStartPlayBack = false;
            if (eventCompleteDieRevert != null)
                eventCompleteDieRevert();
        }
    }
    public void BonusReverLifeClearFlagStart()
    {
        animatorSQ.animator.SetBool("BonusRevertLife", false);

    }
    public void CompleteBonusRevertLife()
    {
        // Turns colliders back on and clears both bonus flags, which lets FixedUpdateCustom resume
        // normal movement.
        animatorSQ.animator.SetBool("BonusRevertLife", false);

        IsOnColliders = true;
        isBonusRevertLife = false;
        isBonusRevertLife2 = false;
        lookAtX = 0;
        lookAtY = 0;
        lookAtZ = 0;
    }
    bool isForwardMovePlayer = false;
    public event System.Action<bool> eventMovePlayer;
    void SentEventMovePlayer(bool value)
    {
        // Raises eventMovePlayer only when the value changes.
        if (value != isForwardMovePlayer)
        {
            if (eventMovePlayer != null)
                eventMovePlayer(value);
            isForwardMovePlayer = value;
        }
    }
    DG.Tweening.Sequence seqAnimFix;
    public void FixedUpdateCustom()
    {
        if (isBonusRevertLife)
        {

            // isBonusRevertLife2 is set only from outside. Until then the bonus phase leaves the
            // transform untouched.
            if (isBonusRevertLife2)
            {
                var pos = transform.position;

                var angle = transform.eulerAngles;
                float angleX = angle.x;
                float angleY = angle.y;
                float angleZ = angle.z;

                // DeltaAngle(x, 0) / 360 gives a signed fraction. For x = 30 it is -30 / 360,
                // about -0.083. lookAtX eases toward that, and adding it times SPEED_ANIM times 5
                // turns X back toward 0.
                lookAtX = Mathf.Lerp(lookAtX, Mathf.DeltaAngle(transform.eulerAngles.x, 0) / 360f, 5 * Time.deltaTime);
                lookAtZ = Mathf.Lerp(lookAtZ, Mathf.DeltaAngle(transform.eulerAngles.z, 0) / 360f, 5 * Time.deltaTime);

                angleX += SPEED_ANIM * lookAtX * 5;

                angleZ += SPEED_ANIM * lookAtZ * 5;
                transform.eulerAngles = new Vector3(angleX, angleY, angleZ);
                // Passes the position to SQ.ToVectorVector with Vector3.zero as the target and
                // equal rates, each scaled by animation speed and move amplitude.
                SQ.ToVectorVector(Vector3.one * Mathf.Abs(SPEED_ANIM * data.AMPLITUDE_VELOCITY_MOVE), Vector3.one * Mathf.Abs(SPEED_ANIM * data.AMPLITUDE_VELOCITY_MOVE), Vector3.zero, ref pos);
                transform.position = pos;
            }

            return;
        }

        // eventMovePlayer gets true only inside the input area. The back area and the rest both
        // send false.
        if (IsArea())
        {
            SentEventMovePlayer(true);
        }
        else if (IsBackArea())
        {
            SentEventMovePlayer(false);
        }
        else
        {
            SentEventMovePlayer(false);
        }


        // Both checks ease value_mix_animation by ref as a side effect. They are mutually
        // exclusive through IsAreaForward, so short-circuiting skips nothing needed.
        if (IsChangeFlyToForward() || IsChangeFlyToDefault())
        {
            ChangeAnimationAndSoundFly();
        }

        // Updates reactive_move_main_velocity before GetVelocity reads it as forward speed, so
        // this must stay ahead of the position step.
        Tilt(data.VALUE_ACCELERATE_MOVE_IN, data.VALUE_ACCELERATE_MOVE_OUT, data.AMPLITUDE_VELOCITY_MOVE, inputZ, ref data.reactive_move_main, ref data.reactive_move_main_velocity);
        transform.Rotate(GetYawVelocity() * Time.deltaTime * Vector3.up, Space.Self);
        // Yaw is applied incrementally above, then X and Z are overwritten with absolute pitch and
        // roll, keeping the new yaw.
        transform.eulerAngles = CalculateAngles();


        {
            transform.position += GetVelocity() * Time.deltaTime;
        }
    }

    public void UpdateInputData(Vector3 _inputVec)
    {
        inputVec = _inputVec;
        inputX = _inputVec.x;
        inputZ = _inputVec.z;
    }

    Vector3 CalculateAngles()
    {
        Tilt2(data.VALUE_ACCELERATE_PITCH_IN, data.VALUE_ACCELERATE_PITCH_OUT, data.AMPLITUDE_VELOCITY_PITCH, inputZ, ref data.ang_pitch_norm, ref data.velocity_pitch_norm);
        Tilt2(data.VALUE_ACCELERATE_ROLL_IN, data.VALUE_ACCELERATE_ROLL_OUT, data.AMPLITUDE_VELOCITY_ROLL, inputX, ref data.ang_roll_norm, ref data.velocity_roll_norm);
        // Roll is negated, so a positive inputX gives a negative Z angle.
        return new Vector3(data.AMPLITUDE_PITCH * data.ang_pitch_norm, transform.eulerAngles.y, -data.AMPLITUDE_ROLL * data.ang_roll_norm);
    }
    void Tilt(float accelerate_in, float accelerate_out, float amplitude_velocity, float to_value, ref float value, ref float velocity)
    {
        // Inside the area both values aim at the input. Outside it, velocity aims at half the
        // current value and the value aims at 0, at a rate of |velocity| times the amplitude.
        SQ.ToValue(accelerate_in, accelerate_out, IsArea() ? to_value : value * 0.5f, ref velocity);
        SQ.ToValue(Mathf.Abs(velocity) * amplitude_velocity, Mathf.Abs(velocity) * amplitude_velocity, IsArea() ? to_value : 0, ref value);
    }
    void Tilt2(float accelerate_in, float accelerate_out, float amplitude_velocity, float to_value, ref float value, ref float velocity)
    {
        // Velocity aims at the remaining distance, clamped to 0..1. For a target of 0.8 and a
        // value of 0.2 that is 0.6, and for a target of -1 and a value of 0.5 it is 1. So the
        // value moves faster when it is far from the input.
        SQ.ToValue(accelerate_in, accelerate_out, Mathf.Clamp01(Mathf.Abs(to_value - value)), ref velocity);
        SQ.ToValue(Mathf.Abs(velocity) * amplitude_velocity, Mathf.Abs(velocity) * amplitude_velocity, to_value, ref value);
    }
    float GetYawVelocity()
    {
        SQ.ToValue(data.VALUE_ACCELERATE_YAW_IN, data.VALUE_ACCELERATE_YAW_OUT, inputX, ref data.velocity_yaw_norm);
        // Yaw is halved inside the forward input area. For example, a velocity of 1 with an
        // amplitude of 90 gives 45 there and 90 elsewhere.
        return data.velocity_yaw_norm * (IsArea() ? 0.5f : 1f) * data.AMPLITUDE_VELOCITY_YAW;
    }
    private void ChangeAnimationAndSoundFly()
    {
        // Writes the blend into the global sound manager reached through Singleton<core>.
        Singleton<core>.Instance.managerSound.V_wind_flapping_mix = value_mix_animation;
        animatorSQ.animator.SetFloat("Move", value_mix_animation);
        ChangeAnimationWindEffect(value_mix_animation);

    }
    public event System.Action<float> eventChangeEffectWind;
    void ChangeAnimationWindEffect(float value)
    {
        if (eventChangeEffectWind != null)
            eventChangeEffectWind(value);

    }
    Vector3 GetVelocity()
    {
        // Measured velocity is the displacement since the last step divided by the frame time.
        data.VelocityLast = (transform.position - last_position) / Time.deltaTime;
        last_position = transform.position;


        // X and Z are clamped to ±amplitude and divided by it, and Y is dropped. With an amplitude
        // of 10, a velocity of (15, 2, -4) becomes (1, 0, -0.4).
        data.normVecVelocity = 1f / data.AMPLITUDE_VELOCITY_MOVE * new Vector3(Mathf.Clamp(data.VelocityLast.x, -data.AMPLITUDE_VELOCITY_MOVE, data.AMPLITUDE_VELOCITY_MOVE), 0, Mathf.Clamp(data.VelocityLast.z, -data.AMPLITUDE_VELOCITY_MOVE, data.AMPLITUDE_VELOCITY_MOVE));
        // The target is the flattened forward direction scaled by the eased forward speed, and
        // only X and Z get nonzero rates.
        SQ.ToVectorVector(new Vector3(1, 0, 1) * data.VALUE_ACCELERATE_MOVE_IN, new Vector3(1, 0, 1) * data.VALUE_ACCELERATE_MOVE_OUT, Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized * data.reactive_move_main_velocity, ref data.normVecVelocity);
        return data.AMPLITUDE_VELOCITY_MOVE * data.normVecVelocity;
    }
    bool IsChangeFlyToForward()
    {

        // The bool returned by SQ.ToValue decides whether ChangeAnimationAndSoundFly runs.
        return IsAreaForward() && SQ.ToValue(1f, 1f, Vector3.SqrMagnitude(inputVec), ref value_mix_animation);
    }
    bool IsChangeFlyToDefault()
    {
        return !IsAreaForward() && SQ.ToValue(1f, 0f, ref value_mix_animation);
    }
    bool IsAreaForward()
    {
        return IsArea() && inputZ > 0;
    }

    bool IsArea()
    {
        float inputX_abs = Mathf.Abs(inputX);
        float inputZ_abs = Mathf.Abs(inputZ);
        // inputZ must not be near zero; the && also stops the ratio from being computed then. The
        // player is in the area when |x| / |z| is below the coefficient. For a coefficient of 1, x
        // = 0.3 and z = 0.5 gives 0.6, which is inside, while x = 0.6 and z = 0.4 gives 1.5, which
        // is outside.
        bool isArea = !SQ.isAreaEps(inputZ_abs, 0);
        return isArea && inputX_abs / inputZ_abs < data.KOEF_AREA_INPUT_XZ_ADD;
    }
    bool IsBackArea()
    {
        float inputX_abs = Mathf.Abs(inputX);
        // True for any lateral input not near zero. It is consulted only after IsArea has failed.
        return !SQ.isAreaEps(inputX_abs, 0);
    }

}
