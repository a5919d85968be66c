/*
 * Shows a smoothed frame rate split across two digit Text fields. Update keeps a running average
 * of unscaled frame time, and OnGUI turns it into a 0–60 value and picks cached digit strings.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{

    float deltaTime = 0.0f;
    [SerializeField]
    Text number1;
    [SerializeField]
    Text number2;
    
    StringBuilder sb;
    List<string> value;
    string value_null = string.Empty;
    void Start()
    {
        sb = new StringBuilder();
        value = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            value.Add(i.ToString());
        }   
    }
   
    void Update()
    {
        // Each frame moves the average 10 percent of the way toward the latest frame time.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
    }
    void OnGUI()
    {
        float fps = 1.0f / deltaTime;
        fps = Mathf.Clamp(fps, 0, 60);      
        int value_int = (int)fps;
        // At 47 fps the tens digit is 4 and the ones digit 7; below 10 fps the tens field is
        // blanked.
        int value_10 = value_int / 10;
        if (value_10 > 0 && value_10 < 10)
            number1.text = value[value_10];
        else
            number1.text = value_null;
        int value_01 = value_int - value_10 * 10;
        if (value_01 >= 0 && value_01 < 10)
            number2.text = value[value_01];
    }
}
