/*
 * Implements the FBAddOn operations on Android through the Prime31 plugin and turns asynchronous
 * results into messages broadcast to this object and its children. Login and reauthorization only
 * set flags; Update polls the session and the static FBButtonListener flags each frame to choose
 * LoginOK, LoginFAIL, ReAuthOK or ReAuthFAIL. Loading user data counts finished parts (name,
 * picture, score) in i_DataLoaded, and Update sends DataLoadOK once the count reaches
 * i_DataToLoad, while any part that fails sends DataLoadFAIL at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Prime31;

public class FB_Android : FBAddOn {
	
	public override bool isSessionValid(){
		return FacebookAndroid.isSessionValid();
	}
	public override void StartSession(){
		FacebookAndroid.init(true);
		b_GettingSession = true;
	}
	/// <summary>
	/// With a valid session it sets logSuc itself, so the next Update sends LoginOK; otherwise
	/// StartSession lets Update decide on the next frame whether a permission login is needed.
	/// </summary>
	public override void StartLogin( string[] _perms ){
		initial_perms = _perms;
		if( isSessionValid() ){
			logthis("StartLogin SessionValid!");
			FBButtonListener.logSuc = true;
			b_Logging = true;
		}else{
			logthis("StartLogin Session not Valid!");
			StartSession();
		}
	}
	
	/// <summary>
	/// extended_perms is kept so CheckExtendedPerms can confirm each requested permission after the
	/// listener reports success.
	/// </summary>
	public override void StartReAuth( string[] _perms ){
		extended_perms = _perms;
		FacebookAndroid.reauthorizeWithPublishPermissions(_perms, FacebookSessionDefaultAudience.Friends);
		b_ReAuth = true;
	}
	
	public override void Logout(){
		FacebookAndroid.logout();
		ResetFBData();
	}
	
	public override void LoadUserData(){
		logthis( "LoadUserData" );
		
		// Does nothing once b_HasLoadedUserData is set. The counter restarts at 0, and the graph
		// reply fans out into the name, picture and score parts enabled by the b_Need flags.
		if( !b_HasLoadedUserData ){
			i_DataLoaded = 0;
			b_LoadingUserData = true;
			
			Facebook.instance.graphRequest( "me", Prime31.HTTPVerb.GET,
				(error, obj) => {
					if( error != null ){
						logthis("getPlayerData ERROR: " + error);
						b_LoadingUserData = false;
						gameObject.BroadcastMessage( "DataLoadFAIL" );
						return;
					}
					if( obj == null ){
						logthis("getPlayerData ERROR: NO OBJ");
						b_LoadingUserData = false;
						gameObject.BroadcastMessage( "DataLoadFAIL" );
						return;
					}

					var result = obj as Dictionary<string, object>;
					
					if( result.ContainsKey("id") ){
						PlayerPrefs.SetString( "FB_UID", result["id"].ToString() );
					}
					// The name counts toward i_DataLoaded only when it was requested and is
					// present; first_name is read along with it.
					if( b_NeedName && result.ContainsKey("name") ){
						PlayerPrefs.SetString( "FB_Name", result["name"].ToString() );
						PlayerPrefs.SetString( "FB_1stName", result["first_name"].ToString() );

						logthis( "got name! -> " + PPrefs.GetString("FB_Name",string.Empty) +
								" and ID " + PPrefs.GetString("FB_UID",string.Empty) );
						i_DataLoaded++;
						
						logthis( "GOT NAME! i_DataLoaded is " + i_DataLoaded );
					}
					if( b_NeedPic ){
						Facebook.instance.getUserPic( CH_GetPic );
					}
					if( b_NeedScore ){
						Facebook.instance.getScores( "me", CH_GetUserScore );
					}
				}
			);
	

		}
	}
	
	public override void SaveScore( int _score ){
		
		// post the saving score route
		var dict = new Dictionary<string, object>();
		dict.Add( "score", _score.ToString() );
		
		Facebook.instance.graphRequest( "me/scores", Prime31.HTTPVerb.POST, dict, CH_SaveScore );
	}
	
	#region Callbacks
	/// <summary>
	/// A score of 0 or more is stored under FB_HiScore and counts as loaded, except while
	/// b_PostingScore is set, where the flag is cleared instead. A result of -1 means no entry for
	/// this game, so 0 is posted and the part still counts.
	/// </summary>
	void CH_GetUserScore( string error, object result ){
		if( error == null ){
			var rd = result as Dictionary<string, object>;
			int f_score = getScoreFromDict( rd );
			logthis( "CH_GetUserScore score retrieved is! " + f_score );
			if( f_score >= 0 ){ // game high score found!
				PlayerPrefs.SetInt( "FB_HiScore", f_score );
				logthis( "FB_HiScore is now " + PlayerPrefs.GetInt( "FB_HiScore", -1 ) );
				if( !b_PostingScore ){
					i_DataLoaded++;
					logthis( "GOT SCORE! i_DataLoaded is " + i_DataLoaded );
				}else{
					b_PostingScore = false;
				}
			}else{ // no game high score found, posting...
				logthis( "NO SCORE FOUND - posting 0" );
				SaveScore( 0 ); i_DataLoaded++; // post 0
			}
		}else{
			logthis( "CH_GetUserScore error:\n " + error );
			b_LoadingUserData = false;
			gameObject.BroadcastMessage( "DataLoadFAIL" );
		}
	}
	void CH_SaveScore( string error, object result ){
		if( error == null ){
			logthis( "CH_SaveScore - Success! SaveScoreOK" );
			gameObject.BroadcastMessage( "SaveScoreOK" );
		}else{
			logthis( "Error ON CH_SaveScore -- \n" + error );
			gameObject.BroadcastMessage( "SaveScoreFAIL" );
		}
	}
	
	/// <summary>
	/// Expects the reply to hold picture.data.url; the download finishes in FetchProfilePic, which
	/// counts the part.
	/// </summary>
	void CH_GetPic( string error, object result ){
		if( error == null ){
			var dict = result as Dictionary<string, object>;
			string url = null;
			Debug.Log("before if");
			if( dict.ContainsKey("picture") ){
				logthis( "got picture" );
				var data = dict["picture"] as Dictionary<string,object>;
				var d2 = data["data"] as Dictionary<string,object>;
				url = d2["url"].ToString();
				logthis( "StartCoroutine pic" );
				StartCoroutine( FetchProfilePic( url ) );
			}else{
				logthis( "picture not found" );
				b_LoadingUserData = false;
				gameObject.BroadcastMessage( "DataLoadFAIL" );
			}
		}else{
			logthis( "CHPic ERROR: " + error );
			b_LoadingUserData = false;
			gameObject.BroadcastMessage( "DataLoadFAIL" );
		}
	}
	
	/// <summary>
	/// Besides t2d_UserPic, the PNG bytes, their Base64 text and the picture size are kept in
	/// inherited fields.
	/// </summary>
	IEnumerator FetchProfilePic( string picUrl ){
		logthis( "start FetchProfilePic");
		WWW pic = new WWW( picUrl );
		yield return pic;
		if( pic.error != null ){
			logthis( "FetchProfilePic ERROR: " + pic.error );
			b_LoadingUserData = false;
			gameObject.BroadcastMessage( "DataLoadFAIL" );
			yield break;
		}
		logthis( "FetchProfilePic got texture" );
		Texture2D t2d_Pic = pic.texture;
		byteArray = t2d_Pic.EncodeToPNG();
		picstr = System.Convert.ToBase64String( byteArray );
		picW = t2d_Pic.width;
		picH = t2d_Pic.height;
		
		t2d_UserPic = t2d_Pic;
		
		i_DataLoaded++;
		logthis( "GOT PIC! i_DataLoaded is " + i_DataLoaded + "\n i_DataToLoad " + i_DataToLoad );
	}
	#endregion
	
	/// <summary>
	/// The check StartSession queues runs once: a valid session marks success, otherwise it starts
	/// the permission login and leaves b_Logging waiting for the listener.
	/// </summary>
	void Update(){
		if( b_GettingSession ){
			if( isSessionValid() ){
				logthis("Session OK!");
				b_GettingSession = false;
				b_Logging = true;
				FBButtonListener.logSuc = true;
			}else{
				b_GettingSession = false;
				b_Logging = true;
				logthis( "Session NOT VALID! Loggin in" );
				FacebookAndroid.loginWithPublishPermissions(initial_perms);
			}
		}
		// Login is checked before reauthorization, so when both wait, the login consumes a shared
		// logSuc; after a failure b_Logging stays set.
		if( b_Logging ){
			if( FBButtonListener.logSuc ){
				FBButtonListener.logSuc = false;
				b_Logging = false;
				logthis( "login OK!" );
				gameObject.BroadcastMessage( "LoginOK" );
			}
			if( FBButtonListener.loginFail ){
				FBButtonListener.loginFail = false;
				logthis( "LOGIN FAIL!" );
				gameObject.BroadcastMessage( "LoginFAIL" );
			}
		}
		if( b_ReAuth && FBButtonListener.logSuc ){
			FBButtonListener.logSuc = false;
			b_ReAuth = false;
			if( CheckExtendedPerms() ){
				gameObject.BroadcastMessage( "ReAuthOK" );
			}else{
				gameObject.BroadcastMessage( "ReAuthFAIL" );
			}
		}
		// SetUserPic carries the texture before DataLoadOK, so receivers already have the picture.
		if( b_LoadingUserData && i_DataLoaded == i_DataToLoad ){
			b_LoadingUserData = false;
			logthis( "Data load complete!" );
			gameObject.BroadcastMessage( "SetUserPic", t2d_UserPic );
			gameObject.BroadcastMessage( "DataLoadOK" );
		}
	}
	
	/// <summary>
	/// Returns true only when every requested permission is in the session list; an empty request
	/// array returns true.
	/// </summary>
	bool CheckExtendedPerms(){
		List<object> l_PermsNow = FacebookAndroid.getSessionPermissions();
		for( int i=0; i<extended_perms.Length; i++ ){
			if( !l_PermsNow.Contains( extended_perms[i] ) ){
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Returns the score of the first data entry whose application namespace equals str_namespace,
	/// else -1; for entries scored 50 for another app and 120 for this one it returns 120.
	/// </summary>
	int getScoreFromDict( Dictionary<string,object> _dict ){
		var dataArray = _dict["data"] as IList;
		for( int i = 0; i < dataArray.Count; i++ ){
			var dic = dataArray[i] as Dictionary<string, object>;
			if( dic.ContainsKey("score") && dic.ContainsKey("application") ){ // get scores
				int ret_score = int.Parse( dic["score"].ToString() );
				var app_dic = dic["application"] as Dictionary<string,object>; // get app
				if( app_dic.ContainsKey("namespace") && app_dic["namespace"].ToString() == str_namespace ){
					return ret_score;
				}
			}
		}
		return -1;
	}
}
