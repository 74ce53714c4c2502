// Stand-in for the native plugin layer: analytics events are printed one a line, the native popup is answered
// by the host (AnswerPopup), background/pause come from the host (SetBackground), review flag is a remote parameter,
// Facebook is never logged in.
using System;
using System.Collections.Generic;
using System.Linq;
using Plugins.SweatShop.Valvitix.Agents.RemoteParamAliasAgent;
using UnityEngine;

public static class PluginManager
{
	public static event Action BackFromBackgroundEvent;
	public static event Action PluginManagerMakePauseEvent;
	public static event Action<string> InterstitialDisplayedEvent;
	public static event Action<string> PopupButtonClickEvent;

	public static bool IsInReview()
	{
		return PluginManagerUtil.GetRemoteParamBool(RemoteParamName.IN_REVIEW, false);
	}

	public static bool IsFacebookLoggedIn()
	{
		return false;
	}

	public static void ShowPopup(string title, string text, string[] buttons)
	{
		Debug.Log("Popup: " + title + " - " + text + " [" + string.Join("|", buttons) + "]");
	}

	/// <summary>
	/// Host: the user presses the open popup's button with this text.
	/// </summary>
	public static void AnswerPopup(string answer)
	{
		if (PopupButtonClickEvent != null) PopupButtonClickEvent(answer);
	}

	/// <summary>
	/// Host: the app goes to the background (true) or comes back (false).
	/// </summary>
	public static void SetBackground(bool background)
	{
		if (background)
		{
			if (PluginManagerMakePauseEvent != null) PluginManagerMakePauseEvent();
		}
		else if (BackFromBackgroundEvent != null)
		{
			BackFromBackgroundEvent();
		}
	}

	public static void OnInterstitialDisplayed(string provider)
	{
		if (InterstitialDisplayedEvent != null) InterstitialDisplayedEvent(provider);
	}

	public static void LogEvent(string eventName)
	{
		LogEvent(eventName, null);
	}

	public static void LogEvent(string eventName, Dictionary<string, string> parameters)
	{
		Debug.Log("Analytics: " + eventName + (parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}"));
	}
}
