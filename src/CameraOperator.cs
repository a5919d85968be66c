/*
 * Drives a camera rig that follows the player's position and steers its pitch and yaw toward a
 * target view for gameplay, the main menu or the start menu. SwitchCamera and the Set methods pick
 * a state, either easing into it or, through Default, jumping straight to the angles. Each
 * UpdateCustom call eases lookAt toward the remaining angle gap, adds it into rotationX and
 * rotationY, and writes them to the rig. StartCustom must supply the player transform before
 * UpdateCustom or the GameInstant switch runs.
 */
using DG.Tweening;
using Fendanor.Framework.Helpers;
using UnityEngine;

public class CameraOperator : MonoBehaviour {
    /// <summary>
    /// Pitch limits, which CalculateAngleNorm maps to exactly -1 and 1.
    /// </summary>
    private const float MINIMUM_YZ = -35;
    private const float MAXIMUM_YZ = 90f;

    private const float DEFAULT_ANGLE_YZ = 75f;
    private const float SMOOTH_INPUT = 25f;
    private const float ROTATE_KOEF_VELOCITY = 2.0f;
    private const float ROTATE_KOEF_VELOCITY_X = 6.0f;
    private const float ROTATE_KOEF_VELOCITY_X_free = 0.2f;
    private const float ROTATE_KOEF_VELOCITY_Y = 20.0f;
    private const float ROTATE_KOEF_VELOCITY_Y_free = 0.2f;
    private const float ACCELERATE_ROTATE = 10.0f;
    private float CIRCLE_PER_SEC = 0.002777f;
    private const float TIME_ANIMATION_RETURN_CAMERA_TO_DEFAULT = 2.0f;

    //main menu
    private const float X_ANGLE_MAINMENU = -35.0f;
    private const float Y_ANGLE_MAINMENU = 150.0f;
    //select menu
    private const float X_ANGLE_SELECTMENU = -20.0f;
    private const float Y_ANGLE_SELECTMENU = 224.0f;

    private bool isPauseCamera = false;

    public StateCamera stateCamera;
    public Transform cameraOperator;
    public Camera mainCamera;

    public Vector2 lookAt;  
    public float rotationX, rotationY;
    public float InputX, InputY;

    Vector2 velocity;
    PlayerController playerController;

    Vector3 deltaEuler;
    float max_angle = 0f;

    float qwre;
    float rotationX_REF;
    public float ang_YZ_norm, ang_YZ_norm_target;

    Transform playerTransform;

    public void StartCustom(Transform trans) {
        playerTransform = trans;
    }

    public void SwitchCamera(MoveCamera moveCamera) {
        switch (moveCamera)
        {
            case MoveCamera.Game:
                isPauseCamera = false;
                stateCamera = StateCamera.Default;
                break;
            case MoveCamera.GameInstant:
                isPauseCamera = false;
                Default(DEFAULT_ANGLE_YZ, playerTransform.eulerAngles.y);
                break;

            case MoveCamera.MainMenu:
                isPauseCamera = false;
                stateCamera = StateCamera.MainMenu;
                break;
            case MoveCamera.MainMenuInstant:
                isPauseCamera = false;
                Default(X_ANGLE_MAINMENU, Y_ANGLE_MAINMENU);
                break;

            case MoveCamera.StartMenu:
                isPauseCamera = false;
                stateCamera = StateCamera.StartMenu;
                break;
            case MoveCamera.StartMenuInstant:
                isPauseCamera = false;
                Default(X_ANGLE_SELECTMENU, Y_ANGLE_SELECTMENU);
                break;

            case MoveCamera.StartPlayerMove:
                isPauseCamera = false;
                stateCamera = StateCamera.Default;
                break;
            case MoveCamera.StopPlayerMove:
                isPauseCamera = false;
                // Stopping the player only frees a following camera; a menu state is left as it
                // is.
                if (stateCamera == StateCamera.Default) {
                    stateCamera = StateCamera.Free;
                }
                break;

            case MoveCamera.Pause:
                isPauseCamera = true;
                break;
            case MoveCamera.Continue:
                isPauseCamera = false;
                break;
            default:
                break;
        }
    }

    public void SetCameraStartMenu() {
        stateCamera = StateCamera.StartMenu;
    }

    public void SetCameraStartMovePlayer() {
        stateCamera = StateCamera.Default;
    }

    public void SetCameraStopMovePlayer() {
        if (stateCamera == StateCamera.Default) {
            stateCamera = StateCamera.Free;
        }
    }

   
    public void SetCameraInstanteDefault() {
        Default(false);
    }
    public void SetCameraInstanteStop() {
        Default(true);
    }


    public void Default(bool isCurrent) {
        lookAt = Vector3.zero;
        // With isCurrent the rig keeps its present angles; otherwise pitch goes to 75 and yaw to
        // 0. State None stops UpdateCustom from steering, so these angles hold.
        rotationX = isCurrent ? cameraOperator.eulerAngles.x : DEFAULT_ANGLE_YZ;
        rotationY = isCurrent ? cameraOperator.eulerAngles.y : 0;
        stateCamera = StateCamera.None;
    }

    public void Default(float x_value, float y_value) {
        lookAt = Vector3.zero;
        rotationX = x_value;
        rotationY = y_value;
        stateCamera = StateCamera.None;
    }

    public void UpdateCustom(LookPad inputLookPad)
    {
        if (isPauseCamera)
            return;
        // In Free no target is chased, so rotationX, rotationY and lookAt keep their values.
        if (stateCamera == StateCamera.Free)
        {
        }
        else 
        {           
            
            if (stateCamera == StateCamera.Default)
            {
                CalculateAngleNorm(DEFAULT_ANGLE_YZ);
                CalculateLook(CalculateDeltaAngleY(playerTransform.eulerAngles.y), SMOOTH_INPUT * 5.0f, CalculateDeltaAngleX(), SMOOTH_INPUT);
                CalculateRotation(ROTATE_KOEF_VELOCITY_X, ROTATE_KOEF_VELOCITY_Y);
            }
         
            else if (stateCamera == StateCamera.MainMenu)
            {
                CalculateAngleNorm(X_ANGLE_MAINMENU);
                CalculateLook(CalculateDeltaAngleY(Y_ANGLE_MAINMENU), SMOOTH_INPUT * 5.0f, CalculateDeltaAngleX(), SMOOTH_INPUT);
                CalculateRotation(ROTATE_KOEF_VELOCITY_X, ROTATE_KOEF_VELOCITY_Y);
            }
            else if (stateCamera == StateCamera.StartMenu)
            {
                CalculateAngleNorm(X_ANGLE_SELECTMENU);
                CalculateLook(CalculateDeltaAngleY(Y_ANGLE_SELECTMENU), SMOOTH_INPUT * 5.0f, CalculateDeltaAngleX(), SMOOTH_INPUT);
                CalculateRotation(ROTATE_KOEF_VELOCITY_X, ROTATE_KOEF_VELOCITY_Y);
            }
        }

        // Once SQ.isAreaEps holds for lookAt's length against 0, steering ends with state None
        // until a new state is set; this check runs in Free too.
        if (SQ.isAreaEps(Vector3.Magnitude(lookAt), 0))
        {
            stateCamera = StateCamera.None;
        }

        // While paused the rig is not moved or rotated (see the return at the top).
        cameraOperator.localPosition = playerTransform.localPosition;
        cameraOperator.eulerAngles = new Vector3(rotationX, rotationY, 0);
    }

    void CalculateAngleNorm(float target)
    {
        // Maps pitch linearly, so 27.5 gives 0, 90 gives 1 and -35 gives -1; a target of 75 gives
        // 0.76.
        ang_YZ_norm = (rotationX - 27.5f) / 62.5f;
        ang_YZ_norm_target = (target - 27.5f) / 62.5f;
    }

    float CalculateDeltaAngleX()
    {
        // Half the normalized gap, negated: from pitch 27.5 toward 75 this gives -0.38, and
        // because CalculateRotation subtracts lookAt.y, pitch rises toward the target.
        return -0.5f * (ang_YZ_norm_target - ang_YZ_norm);
    }

    float CalculateDeltaAngleY(float target_value)
    {
        // Mathf.DeltaAngle gives the shortest signed gap in -180..180, so the result lies in
        // -0.5..0.5; from yaw 10 to 150 it is 140/360, about 0.39. It reads this component's own
        // transform, not cameraOperator.
        return Mathf.DeltaAngle(transform.localEulerAngles.y, target_value) / 360.0f;
    }

    void CalculateLook(float X_To, float X_Smooth, float Y_To, float Y_Smooth)
    {
        // Mathf.Lerp clamps its factor to 1. With X_Smooth 125 at 60 frames a second (factor about
        // 2.1), lookAt.x jumps straight to its target, while lookAt.y with 25 moves about 42
        // percent of the way each frame.
        lookAt.x = Mathf.Lerp(lookAt.x, X_To, X_Smooth * Time.deltaTime);
        lookAt.y = Mathf.Lerp(lookAt.y, Y_To, Y_Smooth * Time.deltaTime);
    }

    void CalculateRotation(float koefX, float koefY)
    {
        // The step is applied once per call and is not scaled by Time.deltaTime; with lookAt.x at
        // 0.39 and koefY 20, yaw turns about 7.8 degrees, and the step shrinks as the gap closes.
        // Only pitch is clamped, so yaw can grow without bound.
        rotationX -= (lookAt.y) * koefX;
        rotationX = Mathf.Clamp(rotationX, MINIMUM_YZ, MAXIMUM_YZ);

        rotationY += (lookAt.x) * koefY;
    }

    public Sprite TakeHiResShot(int resWidth, int resHeight)
    {
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        mainCamera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        mainCamera.Render();
        // ReadPixels copies from RenderTexture.active, so rt must be active first; Apply then
        // uploads the read pixels into screenShot.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        screenShot.Apply();
        // Clearing both sends mainCamera back to rendering to the screen.
        mainCamera.targetTexture = null;
        RenderTexture.active = null;

        // rt is destroyed half a second later rather than at once; screenShot stays alive as the
        // returned sprite's texture.
        DOVirtual.DelayedCall(0.5f, () =>
        {
           Destroy(rt);
        });
        DOTween.Sequence().AppendInterval(0.5f).AppendCallback(() => 
        {
            Destroy(rt);
        });
         
        Sprite sprite = Sprite.Create(screenShot, new Rect(0, 0, screenShot.width, screenShot.height), new Vector2(0.5f, 0.5f), 40);
        return sprite;
    }
}
