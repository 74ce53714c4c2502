using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the fingers dragging on the screen; while BlockTouches is set new touches are ignored.
/// </summary>
public class DragObserver : MonoBehaviour
{
	public static DragObserver Instance { get; private set; }

	public static bool BlockTouches { get; set; }

	readonly List<int> touches = new List<int>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A finger touches the screen.
	/// </summary>
	public void BeginTouch(int fingerId)
	{
		if (!BlockTouches)
		{
			touches.Add(fingerId);
		}
	}

	public void EndAllTouches()
	{
		foreach (int id in touches)
		{
			Debug.Log("DragObserver: touch " + id + " ended");
		}
		touches.Clear();
	}
}
