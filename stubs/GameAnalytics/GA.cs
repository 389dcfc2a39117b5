// Stand-in for GameAnalytics' Unity SDK (GA, GA_Queue): prints the design and quality events it is given.
using UnityEngine;

public class GA
{
	public static readonly GA_API API = new GA_API();
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_Quality Quality = new GA_Quality();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		Debug.Log("GA Design: " + eventName);
	}

	public void NewEvent(string eventName, float value)
	{
		Debug.Log("GA Design: " + eventName + " " + value);
	}
}

public class GA_Quality
{
	public void NewEvent(string eventName)
	{
		Debug.Log("GA Quality: " + eventName);
	}
}

// Events are printed when given, so nothing waits in the queue.
public static class GA_Queue
{
	public static void ForceSubmit()
	{
	}
}
