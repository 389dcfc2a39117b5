/*
 * Reports whether the Android device has a connected active network by querying the platform
 * connectivity service through Unity's Java bridge. The static constructor runs check before the
 * class is first used, so IsConnectedToInternet already holds a value; calling check again
 * refreshes it. If either lookup throws or returns null, the flag ends up false.
 */
using UnityEngine;

namespace Helper
{
    public class InternetConnection
    {
        static InternetConnection()
        {
            InternetConnection.check();
        }

        /// <summary>
        /// Written only by check. It is false whenever the service or the active network info can't
        /// be obtained.
        /// </summary>
        public static bool IsConnectedToInternet { get; private set; }

        public static void check()
        {
            AndroidJavaObject cm = null;
            try
            {
                var currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                cm = currentActivity.Call<AndroidJavaObject>("getSystemService", "connectivity");
            }
            catch
            {
                Debug.Log("no connectivityManager");
            }

            if (cm != null)
            {
                // Disposing releases the Java-side reference once the query is done.
                using (cm)
                {
                    AndroidJavaObject ai = null;
                    try
                    {
                        ai = cm.Call<AndroidJavaObject>("getActiveNetworkInfo");
                    }
                    catch
                    {
                        Debug.Log("no activeNetworkInfo");
                    }

                    if (ai != null)
                    {
                        IsConnectedToInternet = ai.Call<bool>("isConnected");
                    }
                    else
                    {
                        IsConnectedToInternet = false;
                    }
                }
            }
            else
            {                                    
                IsConnectedToInternet = false;
            }
        }
    }
}
