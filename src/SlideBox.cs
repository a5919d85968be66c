using UnityEngine;
using System;
using UnityEngine.UI;

//Класс, реализующий логику слайдера в окне настроек
public class SlideBox : MonoBehaviour
{
	[SerializeField]
	private Text text;
	[SerializeField]
	private Slider slider;

	/// <summary>
	/// Raised with the slider value after the label updates; InitSlider sets the value without
	/// raising it.
	/// </summary>
	public event Action<float> onEvent;

	//Инициализация параметров слайдера
	public void InitSlider(float value)
	{
		text.text = string.Empty + value;
		slider.value = value;
	}
	//Обновление текста слайдера
	public void UpdateText()
	{
		text.text = string.Empty + slider.value;
		if (onEvent != null)
			onEvent(slider.value);
	}
}
