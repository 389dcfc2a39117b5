// Stand-in for Prime31's Facebook plug-in for Android: a sign-in service that answers from the accounts in facebook.json, with no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
	public enum HTTPVerb { GET, POST }

	public enum FacebookSessionDefaultAudience { Friends }

	public class P31Error
	{
		public P31Error(string message)
		{
		}
	}

	// Sessions and dialogs answer within the call through FacebookManager's events.
	public static class FacebookAndroid
	{
		static string account;
		static Dictionary<string, object> data;	// facebook.json, with the scores posted since it was read
		static Dictionary<string, object> me;	// the signed-in user, null while no session is open
		static List<object> permissions = new List<object>();
		static int lastId;

		// Not Prime31's: the account that signs in (a key of facebook.json's "users"), null for none.
		// Setting it starts the service afresh: no session, the data file read again.
		public static string Account
		{
			get { return account; }
			set
			{
				account = value;
				data = null;
				me = null;
				permissions.Clear();
				lastId = 0;
			}
		}

		internal static Dictionary<string, object> Data
		{
			get
			{
				if (data == null)
				{
					using (var s = typeof(FacebookAndroid).Assembly.GetManifestResourceStream("Stubs.Prime31.facebook.json"))
						data = (Dictionary<string, object>)Plain(JsonDocument.Parse(s).RootElement);
				}
				return data;
			}
		}

		internal static Dictionary<string, object> Me => me;

		internal static string NewId()
		{
			return (++lastId).ToString();
		}

		// JSON as Prime31 hands it over: dictionaries, lists, longs or doubles, strings, bools.
		static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
			case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToList();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		// Opens a session for the account, with the basic permission and those asked.
		static void Open(string[] asked)
		{
			var users = (Dictionary<string, object>)Data["users"];
			if (account == null || !users.ContainsKey(account))
			{
				FacebookManager.loginFailedEvent?.Invoke(new P31Error(account == null ? "No Facebook account on this device" : "No Facebook account " + account));
				return;
			}
			me = (Dictionary<string, object>)users[account];
			permissions = new List<object> { "basic_info" };
			permissions.AddRange(asked.Where(p => !permissions.Contains(p)));
			FacebookManager.sessionOpenedEvent?.Invoke();
		}

		public static void init(bool printDebugInfo)
		{
			Open(new string[0]);
		}

		public static bool isSessionValid()
		{
			return me != null;
		}

		public static void loginWithPublishPermissions(string[] permissions)
		{
			Open(permissions);
		}

		public static void reauthorizeWithPublishPermissions(string[] permissions, FacebookSessionDefaultAudience defaultAudience)
		{
			if (me == null)
			{
				FacebookManager.reauthorizationFailedEvent?.Invoke(new P31Error("No open session"));
				return;
			}
			FacebookAndroid.permissions.AddRange(permissions.Where(p => !FacebookAndroid.permissions.Contains(p)));
			FacebookManager.reauthorizationSucceededEvent?.Invoke();
		}

		public static List<object> getSessionPermissions()
		{
			return new List<object>(permissions);
		}

		public static void logout()
		{
			me = null;
			permissions.Clear();
		}

		// The user sends the dialog at once; a request dialog with no friends to ask is closed unsent ("fbconnect://success").
		public static void showDialog(string dialogType, Dictionary<string, string> parameters)
		{
			if (me == null)
			{
				FacebookManager.dialogFailedEvent?.Invoke(new P31Error("No open session"));
				return;
			}
			string url = "fbconnect://success";
			var friends = Facebook.Friends();
			if (dialogType == "apprequests" && friends.Count > 0)
			{
				url += "?request=" + NewId();
				for (int i = 0; i < friends.Count; i++) url += "&to%5B" + i + "%5D=" + friends[i]["id"];
			}
			FacebookManager.dialogCompletedWithUrlEvent?.Invoke(url);
		}
	}

	// Graph requests answer within the call, in the Graph API's shapes, for the signed-in user.
	public class Facebook
	{
		public static Facebook instance { get; } = new Facebook();

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Action<string, object> completionHandler)
		{
			graphRequest(graphPath, httpMethod, null, completionHandler);
		}

		public void graphRequest(string graphPath, HTTPVerb httpMethod, Dictionary<string, object> parameters, Action<string, object> completionHandler)
		{
			string error = null;
			object result = Answer(graphPath, httpMethod, parameters, ref error);
			completionHandler(error, error == null ? result : null);
		}

		public void getUserPic(Action<string, object> completionHandler)
		{
			graphRequest("me?fields=picture", HTTPVerb.GET, completionHandler);
		}

		public void getScores(string userId, Action<string, object> completionHandler)
		{
			graphRequest(userId + "/scores", HTTPVerb.GET, completionHandler);
		}

		static object Answer(string path, HTTPVerb verb, Dictionary<string, object> parameters, ref string error)
		{
			var me = FacebookAndroid.Me;
			if (me == null)
			{
				error = "An active access token must be used to query information about the current user.";
				return null;
			}
			switch (verb + " " + path)
			{
			case "GET me":
				return new Dictionary<string, object> { { "id", me["id"] }, { "name", me["name"] }, { "first_name", me["first_name"] } };
			case "GET me?fields=picture":
				var pic = new Dictionary<string, object> { { "url", "https://graph.facebook.com/" + me["id"] + "/picture" }, { "is_silhouette", false } };
				return new Dictionary<string, object> { { "id", me["id"] }, { "picture", new Dictionary<string, object> { { "data", pic } } } };
			case "GET me/scores":
				return Data(Scores(me).Keys.Select(k => Score(me, k)));
			case "POST me/scores":
				Scores(me)[AppNamespace()] = long.Parse(parameters["score"].ToString());
				return true;
			case "POST me/feed":
				return new Dictionary<string, object> { { "id", me["id"] + "_" + FacebookAndroid.NewId() } };
			}
			// an app's scores: the user's and the friends' who play it, highest first
			string[] parts = path.Split('/');
			string ns = Apps().Keys.FirstOrDefault(k => App(k)["id"].ToString() == parts[0]);
			if (verb == HTTPVerb.GET && ns != null && parts.Length == 2 && parts[1] == "scores")
			{
				var players = new[] { me }.Concat(Friends()).Where(u => Scores(u).ContainsKey(ns));
				return Data(players.OrderByDescending(u => (long)Scores(u)[ns]).Select(u => Score(u, ns)));
			}
			error = "(#803) Unknown path: " + verb + " " + path;
			return null;
		}

		// The app this build is (as the Android manifest would name it): facebook.json's "app".
		static string AppNamespace()
		{
			return FacebookAndroid.Data["app"].ToString();
		}

		static Dictionary<string, object> Apps()
		{
			return (Dictionary<string, object>)FacebookAndroid.Data["apps"];
		}

		static Dictionary<string, object> App(string ns)
		{
			return (Dictionary<string, object>)Apps()[ns];
		}

		static Dictionary<string, object> Scores(Dictionary<string, object> user)
		{
			return (Dictionary<string, object>)user["scores"];
		}

		static Dictionary<string, object> Score(Dictionary<string, object> user, string ns)
		{
			return new Dictionary<string, object>
			{
				{ "user", new Dictionary<string, object> { { "id", user["id"] }, { "name", user["name"] } } },
				{ "score", Scores(user)[ns] },
				{ "application", new Dictionary<string, object> { { "name", App(ns)["name"] }, { "namespace", ns }, { "id", App(ns)["id"] } } }
			};
		}

		static Dictionary<string, object> Data(IEnumerable<object> items)
		{
			return new Dictionary<string, object> { { "data", items.ToList() } };
		}

		internal static List<Dictionary<string, object>> Friends()
		{
			var users = (Dictionary<string, object>)FacebookAndroid.Data["users"];
			return ((List<object>)FacebookAndroid.Me["friends"]).Select(f => (Dictionary<string, object>)users[f.ToString()]).ToList();
		}
	}
}

// Prime31's events: the stand-in raises the session and dialog ones; FacebookEventListener's subclasses listen.
public static class FacebookManager
{
	public static Action sessionOpenedEvent;
	public static Action<Prime31.P31Error> loginFailedEvent;
	public static Action<Prime31.P31Error> dialogFailedEvent;
	public static Action<string> dialogCompletedWithUrlEvent;
	public static Action<Prime31.P31Error> reauthorizationFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<object> graphRequestCompletedEvent;
	public static Action<Prime31.P31Error> graphRequestFailedEvent;
}

public class FacebookEventListener : MonoBehaviour
{
}
