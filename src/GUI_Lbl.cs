/*
 * Writes a string into the Text on the same object, but only while isVisible is true; text is
 * fetched in Start, so earlier updates are dropped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUI_Lbl : MonoBehaviour
{
    public TypeLabel type;
    public Text text;

    public bool _isVisible = false;
    public bool isVisible
    {
        set
        {
            if (value != _isVisible)
            {
                _isVisible = value;
            }
        }
        get
        {
            return _isVisible;
        }
    }

    public List<StateWindow> stateWindow;
    void Start()
    {
        text = GetComponent<Text>();
    }

    public void UpdateValue(string value)
    {
        // Hidden labels ignore updates, so the text keeps the last value written while visible.
        if (isVisible == false)
        {
            return;
        }
        if (text != null)
        {
            text.text = value;
        }
    }
}
