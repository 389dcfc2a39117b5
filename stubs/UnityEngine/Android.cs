// Stand-in for the Android device seen through Unity's AndroidJavaClass/AndroidJavaObject: plain objects; the network answers connected.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public static bool Offline;	// not Unity's: the connectivity calls answer "not connected"

		public AndroidJavaObject(string className, params object[] args) { }

		/// <summary>
		/// Java methods are never run: a void Call does nothing, and Unity would invoke the Java
		/// method instead.
		/// </summary>
		public void Call(string methodName, params object[] args) { }
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, null);
		public void Dispose() { }

		T Answer<T>(string name, object[] args)
		{
			object r = name switch
			{
				"currentActivity" => new AndroidJavaObject("android.app.Activity"),
				"getSystemService" when !Offline && args?.Length > 0 && Equals(args[0], "connectivity") => new AndroidJavaObject("android.net.ConnectivityManager"),
				"getActiveNetworkInfo" => new AndroidJavaObject("android.net.NetworkInfo"),
				"isConnected" => !Offline,
				_ => typeof(T) == typeof(string) ? "" : null,
			};
			return r is T t ? t : default;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
