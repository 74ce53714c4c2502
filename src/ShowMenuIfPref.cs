/*
 * When the menu named triggerMenuName opens, opens menuToShowName as long as the chosen remote
 * pref is still 0 or unset.
 */
using UnityEngine;

public class ShowMenuIfPref : MonoBehaviour
{
	public string triggerMenuName;
	public string menuToShowName;
	public PrefNamesInt pref;

	public void Start ()
	{
		MenuManager.Instance.MenuOpened += HandleMenuOpened;
	}

	void OnDestroy ()
	{
		MenuManager.Instance.MenuOpened -= HandleMenuOpened;
	}

	void HandleMenuOpened (MenuWindow obj)
	{
		if(obj.name.Equals(triggerMenuName))
		{
			if(PluginAgents.RemotePrefsAgent.GetInt(pref.ToString(), 0) == 0)
			{
				MenuManager.Instance.OpenMenu(menuToShowName);
			}
		}
	}
}
