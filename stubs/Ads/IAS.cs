// Stand-in for the in-house advert service (HAS.IAS, FOG2.Events.EventAdArgs): a blank banner with an address, no network.
using System;
using System.Collections;
using UnityEngine;

namespace HAS
{
	public class IAS : MonoBehaviour
	{
		public static EventHandler<FOG2.Events.EventAdArgs> OnAdReceived;

		public string m_androidPackgeName;
		public int m_applicationId;

		public IEnumerator GetAdvert(string id = "1")
		{
			yield return null;
			FOG2.Events.AdInfo info = new FOG2.Events.AdInfo { AdUrl = "https://example.com/ads/" + id };
			OnAdReceived?.Invoke(this, new FOG2.Events.EventAdArgs(info, new Texture2D(320, 50)));
		}
	}
}

namespace FOG2.Events
{
	public class AdInfo
	{
		public string AdUrl;
	}

	public class EventAdArgs : EventArgs
	{
		public AdInfo AdInfo { get; }
		public Texture2D Image { get; }

		public EventAdArgs(AdInfo info, Texture2D image)
		{
			AdInfo = info;
			Image = image;
		}
	}
}
