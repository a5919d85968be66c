/*
 * Wraps a UI Slider with title and value labels and re-publishes its events. Pointer down and up
 * arrive through the EventSystem handler interfaces, and value changes through a listener added in
 * Start. Events without subscribers are skipped.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SliderCustom : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	public event Action eventOnPointerUp;
	public event Action eventOnPointerDown;
	public event Action<float> eventChangeValueSlider;

	[SerializeField]
	private Text title;
	[SerializeField]
	private Text value;
	[SerializeField]
	private Slider slider;

	private void Start()
	{
		// Because the listener is added in Start, value changes made before then, including
		// SetValue, reach no subscriber. Later SetValue calls that change the value do reach them.
		slider.onValueChanged.AddListener(delegate (float value) {
			OnValueChangedSlider(value);
		});
	}

	public void SetTitle(string str)
	{
		title.text = str;
	}

	public void SetTextValue(string str)
	{
		value.text = str;
	}

	public void SetValue(float value)
	{
		slider.value = value;
	}

	public void SetLimitMin(float value)
	{
		slider.minValue = value;
	}

	public void SetLimitMax(float value)
	{
		slider.maxValue = value;
	}

	public float GetNormolizedValue()
	{
		return slider.normalizedValue;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (eventOnPointerUp != null)
		{
			eventOnPointerUp();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (eventOnPointerDown != null)
		{
			eventOnPointerDown();
		}
	}

	public void OnValueChangedSlider(float value)
	{
		if (eventChangeValueSlider != null)
		{
			eventChangeValueSlider(value);
		}
	}
}
