using UnityEngine;

/// <summary>
/// Starts the game: loads the save, then starts the GUI, its settings, the level, the player and the
/// camera, and hands them to the game logic. Runs after the other scripts' Start.
/// </summary>
public class Main : MonoBehaviour {
    [SerializeField]
    private GameManager gameManager;
    [SerializeField]
    private GUIManager gui;
    [SerializeField]
    private ManagerSound managerSound;
    [SerializeField]
    private Level level;
    [SerializeField]
    private PlayerController player;
    [SerializeField]
    private CameraOperator camera3D;
    [SerializeField]
    private InputControl inputControl;
    [SerializeField]
    private AppodealDemo appodealDemo;

    void Start() {
        SaveManager.Instance.loadPreferences();
        gui.StartCustom();
        gui.InitSettings();
        level.StartCustom();
        player.Init(inputControl, camera3D);
        camera3D.StartCustom(player.transform);
        gameManager.StartLogicGame(gui, managerSound, level, player, camera3D, inputControl, appodealDemo);
    }
}
