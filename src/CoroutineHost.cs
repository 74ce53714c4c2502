using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for plain classes on an object of their own, kept across scene loads.
/// </summary>
public static class CoroutineHost
{
	class Host : MonoBehaviour
	{
	}

	static Host host;

	public static Coroutine HostCoroutine(IEnumerator routine)
	{
		if (host == null)
		{
			GameObject go = new GameObject("CoroutineHost");
			Object.DontDestroyOnLoad(go);
			host = go.AddComponent<Host>();
		}
		return host.StartCoroutine(routine);
	}
}
