/*
 * Opens the menu named by infoMenuName once, on the first drop in the store's currency count, if a
 * remote int pref is still 0 and the plugin is in review. Awake stores the starting count and
 * subscribes, and the drop handler hides the avatar window until that menu closes.
 */
using AMPWF;
using IAP;
using UnityEngine;

public class OpenCloudPopupAfterFirstPurchase : MonoBehaviour
{
	/// <summary>
	/// Previous count, compared with each new value to spot a decrease.
	/// </summary>
	private int lastCurrencyCount;

	public string infoMenuName = "CloudInfo";

	private void Awake()
	{
		int wasDisplayed = PluginAgents.RemotePrefsAgent.GetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString());
		bool isInReview = PluginManager.IsInReview();
		if (wasDisplayed == 0 && isInReview)
		{
			lastCurrencyCount = StoreManager.Instance.CurrencyCount;
			StoreManager.Instance.CurrencyCountChanged += HandleCurrencyCountChanged;
		}
	}

	private void OnDestroy()
	{
		StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
		MenuManager.Instance.MenuClosed -= HandleMenuClosed;
	}

	private void HandleCurrencyCountChanged(int currencyCount)
	{
		// Only a decrease triggers: 50 to 40 opens the menu, while 40 to 60 just updates the
		// stored count.
		if (currencyCount < lastCurrencyCount)
		{
			if (ScreenControl.Instance.chooseAvatarWindowControl != null && ScreenControl.Instance.chooseAvatarWindowControl.chooseAvatarWindowView != null)
			{
				// Subscribed only when the view is paused, so ResumeAndShow runs only after
				// PauseAndHide.
				MenuManager.Instance.MenuClosed += HandleMenuClosed;
				ScreenControl.Instance.chooseAvatarWindowControl.chooseAvatarWindowView.PauseAndHide();
			}
			MenuManager.Instance.OpenMenu(infoMenuName);
			// Storing 1 stops Awake from subscribing again later.
			PluginAgents.RemotePrefsAgent.SetInt(PrefNamesInt.WasCloudInfoDisplayed.ToString(), 1);
			StoreManager.Instance.CurrencyCountChanged -= HandleCurrencyCountChanged;
		}
		lastCurrencyCount = currencyCount;
	}

	private void HandleMenuClosed(MenuWindow menu)
	{
		if (menu.name == infoMenuName)
		{
			MenuManager.Instance.MenuClosed -= HandleMenuClosed;
			ScreenControl.Instance.chooseAvatarWindowControl.chooseAvatarWindowView.ResumeAndShow();
		}
	}
}
