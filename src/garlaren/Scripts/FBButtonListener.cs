/*
 * Turns Prime31 Facebook manager events into static flags that other code polls. An opened session
 * or successful reauthorization sets logSuc, a failed login or reauthorization sets loginFail, and
 * dialog results set dialogY or dialogN. Handlers are attached in OnEnable and detached in
 * OnDisable. No flag is ever reset in this class, so readers must clear the flags themselves.
 */
using UnityEngine;

public class FBButtonListener : FacebookEventListener
{
	public static bool	logSuc = false,
						loginFail,
						dialogY,
						dialogN;

	private void OnEnable()
	{
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.dialogFailedEvent += dialogFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent += dialogCompleteEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.graphRequestCompletedEvent += graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent += facebookCustomRequestFailed;
	}
	
	private void OnDisable()
	{
		FacebookManager.sessionOpenedEvent -= sessionOpenedEvent;
		FacebookManager.loginFailedEvent -= loginFailedEvent;
		FacebookManager.dialogFailedEvent -= dialogFailedEvent;
		FacebookManager.dialogCompletedWithUrlEvent -= dialogCompleteEvent;
		FacebookManager.reauthorizationFailedEvent -= reauthorizationFailedEvent;
		FacebookManager.reauthorizationSucceededEvent -= reauthorizationSucceededEvent;
		FacebookManager.graphRequestCompletedEvent -= graphRequestCompletedEvent;
		FacebookManager.graphRequestFailedEvent -= facebookCustomRequestFailed;
	}
	
	
	void sessionOpenedEvent()
	{
		logSuc = true;
	}
	
	void loginFailedEvent( Prime31.P31Error error )
	{
		loginFail = true;
	}
	
	void dialogFailedEvent( Prime31.P31Error error )
	{
		dialogN = true;
	}
	
	void dialogCompleteEvent(string _s)
	{
		// A URL containing error_code counts as failure. Otherwise a URL longer than 20 characters
		// counts as completed and a shorter one sets dialogN; for example, a 10-character URL
		// gives dialogN.
		if(_s.Contains("error_code"))
		{
			dialogN = true;
		}
		else
		{
			if(_s.Length > 20)
			{
				dialogY = true;
			}
			else
			{
				dialogN = true;
			}
		}
	}

	void reauthorizationSucceededEvent()
	{		
		logSuc = true;
	}
	
	void reauthorizationFailedEvent( Prime31.P31Error error )
	{
		loginFail = true;
	}
	
	void graphRequestCompletedEvent(object obj)
	{
	}
	
	void facebookCustomRequestFailed( Prime31.P31Error error )
	{
		
	}
}
