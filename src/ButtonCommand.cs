using UnityEngine;

/// <summary>
/// Base of the commands a Button runs: listens to the Button on the same object while it exists.
/// </summary>
public class ButtonCommand : MonoBehaviour
{
	private Button button;

	protected virtual void Awake()
	{
		button = GetComponent<Button>();
		button.Pressed += HandlePressed;
	}

	protected virtual void OnDestroy()
	{
		button.Pressed -= HandlePressed;
	}

	protected virtual void HandlePressed(Button button)
	{
		Debug.Log("Button " + button.name + " pressed: " + GetType().Name);
	}
}
