/*
 * Base class for a Facebook integration. It holds the app credentials, which user data to fetch,
 * the friend lists and the cached user details. The session, login, reauthorization, data-loading
 * and score methods are virtual and empty here, left for a subclass to fill in. Awake creates the
 * lists, and Setup and SetPriorities supply the settings a subclass loader reads.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using HAS;

public class FBAddOn : MonoBehaviour
{
	protected bool b_Logging, b_ReAuth, b_GettingSession, b_PostingScore, b_Inviting, b_HasExtendedPerms, b_HasLoadedUserData, b_LoadingUserData;
	protected string appID, appSecret, str_namespace;
	
	#region FB Priorities
	protected bool b_NeedName, b_NeedPic, b_NeedScore, b_NeedFriendsWithGame, b_NeedFriendsETC;
	protected string[] initial_perms;
	protected string[] extended_perms;
	
	//load/callbacks
	protected int 	i_DataLoaded,
					i_DataToLoad;
	
	protected bool 	b_gotName,
					b_gotScore,
					b_gotPic;
	
	protected List<Texture2D> list_fPics;
	protected List<FBFriend> list_GameFriends, list_ETCFriends;
	
	protected bool	b_LoadingFriendPix,
					b_listPassed;
					
	protected int	i_TexturesLoaded;
	
	protected List<Dictionary<string, object>> ldict_GameFriends, ldict_ETCFriends;
	
	#endregion FB Priorities
	#region getDat
	protected string str_UserName;
	protected int i_HiScore;
	protected Texture2D t2d_UserPic;
	protected byte[] byteArray;
	protected int picW, picH;
	protected string picstr = string.Empty;
	protected int i_logType = -1;
	#endregion getDat
	#region Initial Methods
	void Awake()
	{
		// Creating the lists here means GetGameFriends returns an empty list rather than null
		// until something fills it.
		list_fPics = new List<Texture2D>();
		list_GameFriends = new List<FBFriend>();
		list_ETCFriends = new List<FBFriend>();
		ldict_GameFriends = new List<Dictionary<string, object>>();
		ldict_ETCFriends = new List<Dictionary<string, object>>();
	}
	
	public void Setup(string _id, string _secr, string _nm)
	{
		appID = _id;
		appSecret = _secr;
		str_namespace = _nm;
	}
	
	public void SetPriorities(bool _name, bool _pic, bool _score, bool _friendsG, bool _friendsETC)
	{
		// Resets progress and sets i_DataToLoad to the number of true flags, from 0 to 5. For
		// example, name and picture only gives 2, and a loader compares i_DataLoaded against that.
		i_DataLoaded = 0;
		i_DataToLoad = 0;
		b_NeedName = _name;
		b_NeedPic = _pic;
		b_NeedScore = _score;
		b_NeedFriendsWithGame = _friendsG;
		b_NeedFriendsETC = _friendsETC;
		if(b_NeedName) i_DataToLoad++;
		if(b_NeedPic) i_DataToLoad++;
		if(b_NeedScore) i_DataToLoad++;
		if(b_NeedFriendsWithGame) i_DataToLoad++;
		if(b_NeedFriendsETC) i_DataToLoad++;
	}
	#endregion Initial Methods
	#region GeneralMethods
	public void logthis(string str)
    {
		Debug.Log("FB logthis:\n" + str);
    }
	
	public virtual bool isSessionValid()
    {
		// The base answer is false, so without an override the session always counts as closed.
		return false;
    }

	public virtual void StartSession()
	{
	}
	
    public virtual void StartLogin(string[] _perms)
    {

    }
    public virtual void StartReAuth(string[] _perms)
    {

    }
	
	public virtual void Logout()
    {
    }

    public virtual void LoadUserData()
    {
    }
    public virtual void SaveScore(int _score)
    {
    }
	
	protected void ResetFBData()
	{
		// Clears the saved setup flag and the cached name, first name, and picture string and size
		// in PlayerPrefs. The in-memory fields are left as they are.
		PlayerPrefs.SetInt("FB_Setup", 0);
		PlayerPrefs.DeleteKey("FB_Name");
		PlayerPrefs.DeleteKey("FB_1stName");
		PlayerPrefs.DeleteKey("FB_PicStr");
		PlayerPrefs.DeleteKey("FB_PicW");
		PlayerPrefs.DeleteKey("FB_PicH");
	}
	
	public List<FBFriend> GetGameFriends()
	{
		// Returns the list itself, not a copy, so callers see later changes and can alter it.
		return list_GameFriends;
	}
#endregion
}
