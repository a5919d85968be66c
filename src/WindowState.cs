/*
 * Serializable window description; the constructor makes windowItems an empty list, never null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;



[Serializable]
public class WindowState
{
	public StateWindow stateWindow;
	public TypeWindow typeWindow;
	public List<TypeItem> windowItems;

	public WindowState()
	{
		windowItems = new List<TypeItem>();
	}
}
