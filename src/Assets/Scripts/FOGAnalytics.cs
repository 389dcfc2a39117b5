/*
 * Thin static wrappers that record named events through GA.API and then call GA_Queue.ForceSubmit
 * right away, so that each event is queued for submission at the moment it happens.
 */
using UnityEngine;


public class FOGAnalytics
{	
	public static void getTime()
	{
		Debug.Log("FOGAnalytics time "+Time.time);
	}
	
	public static void PlayerQuitsApp()
	{		
		// The current scene index is passed along as the event value.
		GA.API.Design.NewEvent("PlayerQuitsApp", Application.loadedLevel);
		GA_Queue.ForceSubmit();
	}
	
	public static void PlayerPausesApp()
	{		
		GA.API.Design.NewEvent("PlayerPausesApp", Application.loadedLevel);
		GA_Queue.ForceSubmit();
	}
	
	public static void IAPAcquired(string IAPName)
	{		
		// The purchase name is built into the event string itself.
		GA.API.Quality.NewEvent("IAPAcquired: "+IAPName);
		GA_Queue.ForceSubmit();
	}
	
	public static void PlayerIsShownAdvert()
	{		
		GA.API.Design.NewEvent("PlayerIsShownAdvert");
		GA_Queue.ForceSubmit();
	}
	
	public static void PlayerDismissesAdvert(float _timeSinceAdShown)
	{		
		GA.API.Design.NewEvent("PlayerDismissesAdvert: "+_timeSinceAdShown);
		GA_Queue.ForceSubmit();
	}
	
	public static void PlayerUsesInterstitial()
	{		
		GA.API.Design.NewEvent("PlayerUsesInterstitial");
		GA_Queue.ForceSubmit();
	}
	
	public static void PlayerUsesInHouseAdvert(string _link)
	{
		GA.API.Quality.NewEvent("PlayerUsesInHouseAdvert: "+_link);
		GA_Queue.ForceSubmit();
	}
}
