/*
 * Button command that, on press, stores intValue in remote prefs under the enum name of pref.
 */
using UnityEngine;

public class SetPrefIntCommand : ButtonCommand
{
	public PrefNamesInt pref;
	public int intValue;
	
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);
		
		PluginAgents.RemotePrefsAgent.SetInt(pref.ToString(), intValue);
	}
}
