using UnityEngine;

/// <summary>
/// The player's flight data. SPEED, ACC_MOVE_IN and ACC_MOVE_OUT are 1 normally; the force-move
/// bonus raises them, which scales the move amplitude and its accelerations.
/// </summary>
public class PhysicSQ {
    //Базовые значения полета
    private const float BASE_VELOCITY_MOVE = 5f;
    private const float BASE_ACCELERATE_MOVE = 2f;

    public float SPEED = 1f;
    public float ACC_MOVE_IN = 1f;
    public float ACC_MOVE_OUT = 1f;
    public float _speedPauseKoef = 1f;

    public float AMPLITUDE_VELOCITY_MOVE { get { return BASE_VELOCITY_MOVE * SPEED; } }
    public float VALUE_ACCELERATE_MOVE_IN { get { return BASE_ACCELERATE_MOVE * ACC_MOVE_IN; } }
    public float VALUE_ACCELERATE_MOVE_OUT { get { return BASE_ACCELERATE_MOVE * ACC_MOVE_OUT; } }

    //Наклон вперед (тангаж), крен и поворот (рыскание)
    public float AMPLITUDE_PITCH = 30f;
    public float AMPLITUDE_ROLL = 30f;
    public float AMPLITUDE_VELOCITY_PITCH = 2f;
    public float AMPLITUDE_VELOCITY_ROLL = 2f;
    public float AMPLITUDE_VELOCITY_YAW = 120f;
    public float VALUE_ACCELERATE_PITCH_IN = 4f;
    public float VALUE_ACCELERATE_PITCH_OUT = 4f;
    public float VALUE_ACCELERATE_ROLL_IN = 4f;
    public float VALUE_ACCELERATE_ROLL_OUT = 4f;
    public float VALUE_ACCELERATE_YAW_IN = 4f;
    public float VALUE_ACCELERATE_YAW_OUT = 4f;

    // Input counts as forward while |x| / |z| stays under this.
    public float KOEF_AREA_INPUT_XZ_ADD = 1f;

    public Vector3 VelocityLast;
    public Vector3 normVecVelocity;

    public float ang_pitch_norm;
    public float ang_roll_norm;
    public float velocity_yaw_norm;
    public float velocity_pitch_norm;
    public float velocity_roll_norm;
    public float reactive_move_main;
    public float reactive_move_main_velocity;
    public float reactive_move_forward;
    public float reactive_move_forward_velocity;
    public float reactive_move_side;
    public float reactive_move_side_velocity;
}
