/*
 * Runs one Facebook request at a time for a target GameObject. loginWithGO stores the target and a
 * request type and always starts with a login. FB_Android's callback messages then advance the
 * request according to i_Type and end in Answer, which sends the result message to the target.
 * Re-authorisation reuses the stored type, so a post or share that stopped at FBReAuth resumes
 * after ReAuthOK. An invite waits in Update for FBButtonListener's dialog flags. The user's
 * picture is cached in PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Prime31;

// Facebook for the game's windows: sits beside FB_Android and FBButtonListener, answers the window that asked.
public class FBCP : MonoBehaviour {
	
	public string str_AppID;
	public string str_AppSecret;
	public string str_Namespace;
	
	public Texture2D t2d_UserPic;
	public string logstr = string.Empty;
	
	FB_Android m_FB;
	GameObject go_Target;
	int i_Type = -1; // 0 login and user data, 1 friends' scores, 2 post high score, 4 share, 5 invite
	int i_Posted;
	bool b_ReAuth;
	/// <summary>
	/// Set by ReAuthOK so that SaveScoreOK also answers FBLoginSuccess. Only a new login with a
	/// type other than 3 clears it.
	/// </summary>
	bool b_ReAuthDone;
	bool b_Dialog;
	
	string[] a_ReadPerms = new string[]{ "basic_info" };
	string[] a_PublishPerms = new string[]{ "publish_actions" };
	
	void Awake(){
		m_FB = GetComponent<FB_Android>();
		m_FB.Setup( str_AppID, str_AppSecret, str_Namespace );
	}
	
	void Update(){
		// b_Dialog ignores stale flags: LoginOK clears both dialog flags just before it shows the
		// invite dialog, so only that dialog's answer is passed on.
		if( b_Dialog && ( FBButtonListener.dialogY || FBButtonListener.dialogN ) ){
			b_Dialog = false;
			Answer( FBButtonListener.dialogY ? "FBDialogY" : "FBDialogN" );
		}
	}
	
	#region Calls
	public bool isSessionValid(){
		return m_FB.isSessionValid();
	}
	
	// _type 3 re-authorises for publishing, then goes on with the post or share that asked FBReAuth
	public void loginWithGO( GameObject _go, int _type ){
		logthis( "loginWithGO " + _type );
		go_Target = _go;
		b_ReAuth = _type == 3;
		// Type 3 leaves i_Type untouched, so LoginOK and ReAuthOK still know which post or share
		// to resume.
		if( !b_ReAuth ){
			i_Type = _type;
			b_ReAuthDone = false;
		}
		m_FB.StartLogin( a_ReadPerms );
	}
	
	public void logout(){
		logthis( "logout" );
		m_FB.Logout();
		t2d_UserPic = null;
		i_Type = -1;
	}
	
	public List<FBFriend> getFriendsList(){
		return m_FB.GetGameFriends();
	}
	
	public void shareNewScore( GameObject _go ){
		loginWithGO( _go, 4 );
	}
	
	public void InviteFriends( GameObject _go ){
		loginWithGO( _go, 5 );
	}
	
	public void logthis( string _str ){
		logstr += _str + "\n";
		Debug.Log( "FBCP " + _str );
	}
	
	// the friends' scores in the app, the user left out, into _list; _done gets 1, 0 with no data, -1 on error
	public static void LoadGameFriends( string _appID, List<FBFriend> _list, Action<int> _done ){
		Facebook.instance.graphRequest( _appID + "/scores", HTTPVerb.GET,
			(error, obj) => {
				var result = obj as Dictionary<string, object>;
				if( error != null || result == null ){
					_done( -1 );
					return;
				}
				if( !result.ContainsKey("data") ){
					_done( 0 );
					return;
				}
				// The list is cleared only after the reply has been checked, so on an error or a
				// reply without data the caller's earlier entries stay.
				_list.Clear();
				foreach( object o in result["data"] as IList ){
					var dict = o as Dictionary<string, object>;
					var user = dict["user"] as Dictionary<string, object>;
					// The user is left out by comparing ids with the FB_UID entry in PlayerPrefs,
					// which this class does not write.
					if( user["id"].ToString() != PlayerPrefs.GetString( "FB_UID", string.Empty ) ){
						FBFriend f = new FBFriend( user["name"].ToString(), int.Parse( dict["score"].ToString() ) );
						f.fromFB = true;
						_list.Add( f );
					}
				}
				_done( 1 );
			}
		);
	}
	#endregion
	
	void Answer( string _msg, object _arg = null ){
		logthis( _msg + ( _arg != null ? " " + _arg : "" ) );
		// Clearing i_Type before the message goes out makes later messages such as DataLoadOK or
		// SaveScoreOK do nothing until a new request starts.
		i_Type = -1;
		if( go_Target != null ){
			go_Target.SendMessage( _msg, _arg, SendMessageOptions.DontRequireReceiver );
		}
	}
	
	void Fail(){
		// Types without their own failure message fall to FBLoginFail, including a failed
		// high-score post (type 2).
		switch( i_Type ){
		case 1: Answer( "FBFScoreFail" ); break;
		case 4: Answer( "FBShareHS", false ); break;
		case 5: Answer( "FBDialogN" ); break;
		default: Answer( "FBLoginFail" ); break;
		}
	}
	
	// posts the high score (2) or shares it (4) once the session may publish; else the target asks the user FBReAuth
	void Publish(){
		if( !FacebookAndroid.getSessionPermissions().Contains( "publish_actions" ) ){
			logthis( "FBReAuth" );
			// i_Type stays set here, so a later loginWithGO with type 3 resumes this same request.
			go_Target.SendMessage( "FBReAuth", SendMessageOptions.DontRequireReceiver );
			return;
		}
		// The score is read from the HighSound entry in PlayerPrefs. i_Posted keeps it so that
		// SaveScoreOK can store it as FB_HiScore.
		i_Posted = PlayerPrefs.GetInt( "HighSound", 0 );
		if( i_Type == 2 ){
			m_FB.SaveScore( i_Posted );
		}else{
			var dict = new Dictionary<string, object>();
			dict.Add( "message", "I scored " + i_Posted + " points in Bedazzled HD! Can you beat me?" );
			Facebook.instance.graphRequest( "me/feed", HTTPVerb.POST, dict,
				(error, obj) => Answer( "FBShareHS", error == null ) );
		}
	}
	
	#region FB_Android messages
	void LoginOK(){
		if( b_ReAuth ){
			m_FB.StartReAuth( a_PublishPerms );
			return;
		}
		switch( i_Type ){
		case 0:
			m_FB.SetPriorities( true, true, true, false, false );
			m_FB.LoadUserData();
			break;
		case 1:
			LoadGameFriends( str_AppID, m_FB.GetGameFriends(), _res => Answer( _res > 0 ? "FBFScoreYes" : _res == 0 ? "FBFScoreNo" : "FBFScoreFail" ) );
			break;
		case 2:
		case 4:
			Publish();
			break;
		case 5:
			FBButtonListener.dialogY = false;
			FBButtonListener.dialogN = false;
			b_Dialog = true;
			var dict = new Dictionary<string, string>();
			dict.Add( "message", "Come and play Bedazzled HD with me!" );
			FacebookAndroid.showDialog( "apprequests", dict );
			break;
		}
	}
	void LoginFAIL(){
		b_ReAuth = false;
		Fail();
	}
	
	void ReAuthOK(){
		b_ReAuth = false;
		b_ReAuthDone = true;
		// After re-authorisation, a pending post or share (type 2 or 4) goes on to Publish; any
		// other type just answers FBLoginSuccess.
		if( i_Type == 2 || i_Type == 4 ){
			Publish();
		}else{
			Answer( "FBLoginSuccess" );
		}
	}
	void ReAuthFAIL(){
		b_ReAuth = false;
		Fail();
	}
	
	void SetUserPic( Texture2D _pic ){
		t2d_UserPic = _pic;
		// The picture is kept as base64 PNG text, with its width and height stored beside it.
		PlayerPrefs.SetString( "FB_PicStr", System.Convert.ToBase64String( _pic.EncodeToPNG() ) );
		PlayerPrefs.SetInt( "FB_PicW", _pic.width );
		PlayerPrefs.SetInt( "FB_PicH", _pic.height );
	}
	
	void DataLoadOK(){
		if( i_Type != 0 ){
			return;
		}
		PlayerPrefs.SetInt( "FB_Setup", 1 );
		// FB_1stLogin makes the first successful data load on this device answer FB1stLogin, and
		// every later one answer FBLoginSuccess.
		if( PlayerPrefs.GetInt( "FB_1stLogin", 0 ) != 1 ){
			PlayerPrefs.SetInt( "FB_1stLogin", 1 );
			Answer( "FB1stLogin" );
		}else{
			Answer( "FBLoginSuccess" );
		}
	}
	void DataLoadFAIL(){
		if( i_Type == 0 ){
			Fail();
		}
	}
	
	void SaveScoreOK(){ // also comes when FB_Android posts 0 for a new player during login
		if( i_Type != 2 ){
			return;
		}
		PlayerPrefs.SetInt( "FB_HiScore", i_Posted );
		// The flag is read before Answer clears i_Type. The flag itself stays set until the next
		// login with a type other than 3.
		bool b_Asked = b_ReAuthDone;
		Answer( "FBPostedScore" );
		if( b_Asked ){ // the target's message waits for the re-authorisation's answer
			Answer( "FBLoginSuccess" );
		}
	}
	void SaveScoreFAIL(){
		if( i_Type == 2 ){
			Fail();
		}
	}
	#endregion
}
