using System;
using UnityEngine;

/// <summary>
/// The game's own button widget: a press raises Pressed, which the ButtonCommands on the same
/// object handle.
/// </summary>
public class Button : MonoBehaviour
{
	public event Action<Button> Pressed;

	public void Press()
	{
		OnPressed();
	}

	private void OnPressed()
	{
		if (Pressed != null)
		{
			Pressed(this);
		}
	}
}
