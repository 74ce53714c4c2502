// Stand-in for the native share panel and store rating page: opening either only raises its event.
using System;
using UnityEngine;

namespace PluginAgents
{
	public static class SocialAgent
	{
		public static event Action OpeningSharePanel;
		public static event Action OpeningRateThisApp;

		public static void Share()
		{
			Debug.Log("Social: share panel");
			if (OpeningSharePanel != null) OpeningSharePanel();
		}

		public static void RateThisApp()
		{
			Debug.Log("Social: rate this app");
			if (OpeningRateThisApp != null) OpeningRateThisApp();
		}
	}
}
