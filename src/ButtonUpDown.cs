using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that reports both its press and its release, for bonuses that act while held.
/// </summary>
public class ButtonUpDown : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{
	public event Action eventOnPointerUp;
	public event Action eventOnPointerDown;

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
}
