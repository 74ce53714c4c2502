/*
 * Button command that resumes and shows the AMPWF result window view. It does nothing if the
 * singleton, its control or the view is null.
 */
using UnityEngine;

public class ReopenAMPWFResultWindowScreen : ButtonCommand
{
	protected override void HandlePressed(Button button)
	{
		base.HandlePressed(button);

		if(AMPWFSingleton<AMPWF.ScreenControl>.Instance != null && 
           AMPWFSingleton<AMPWF.ScreenControl>.Instance.resultWindowControl != null && 
           AMPWFSingleton<AMPWF.ScreenControl>.Instance.resultWindowControl.resultWindowView != null)
		{
			AMPWFSingleton<AMPWF.ScreenControl>.Instance.resultWindowControl.resultWindowView.ResumeAndShow();
		}
	}
}
