/*
 * Asset holding a list of WindowState, empty when first created.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUI_Settings : ScriptableObject
{
    public List<WindowState> windows;

    public GUI_Settings()
    {
        windows = new List<WindowState>();
    }
}
