/*
 * Exposes the sound manager and GUI camera through the core singleton.
 */
using UnityEngine;

public class core : Singleton<core> {

    public ManagerSound managerSound;
    public Camera guiCamera;

}
