/*
 * Thin relay around FB_Android. Each public call that takes a target stores it and starts the
 * plug-in step. Each FB_Android message is passed on to that target by SendMessage under an
 * FB_-prefixed name. Only the data load adds a step: it fetches the friends' scores before
 * answering. SaveScoreOK stores the last score asked for as FB_HiScore.
 */
using UnityEngine;
using System.Collections.Generic;

// FBTest2's Facebook: FB_Android's calls, and its messages handed on to the target as FB_ ones.
public class FBCP2 : MonoBehaviour {
	
	public string str_AppID;
	public string str_AppSecret;
	public string str_Namespace;
	
	FB_Android m_FB;
	GameObject go_Target;
	Texture2D t2d_UserPic;
	int i_Score;
	
	void Awake(){
		m_FB = GetComponent<FB_Android>();
		m_FB.Setup( str_AppID, str_AppSecret, str_Namespace );
	}
	
	public void Login( GameObject _go ){
		go_Target = _go;
		m_FB.StartLogin( new string[]{ "basic_info" } );
	}
	public void Logout(){
		m_FB.Logout();
	}
	public void ReAuth( GameObject _go ){
		go_Target = _go;
		m_FB.StartReAuth( new string[]{ "publish_actions" } );
	}
	
	public void LoadUserData( GameObject _go ){
		go_Target = _go;
		i_Score = 0; // FB_Android posts 0 for a player with no score yet
		m_FB.SetPriorities( true, true, true, false, false );
		m_FB.LoadUserData();
	}
	public void SaveScore( int _score ){
		i_Score = _score;
		m_FB.SaveScore( _score );
	}
	
	public Texture2D GetUserPic(){
		return t2d_UserPic;
	}
	public List<FBFriend> GetGameFriends(){
		return m_FB.GetGameFriends();
	}
	
	void Answer( string _msg ){
		// Uses the default SendMessageOptions, which require a receiver, unlike FBCP. SaveScore
		// and Logout keep the earlier target.
		go_Target.SendMessage( _msg );
	}
	
	#region FB_Android messages
	void LoginOK(){
		Answer( "FB_LoginOK" );
	}
	void LoginFAIL(){
		Answer( "FB_LoginFAIL" );
	}
	void ReAuthOK(){
		Answer( "FB_ReAuthOK" );
	}
	void ReAuthFAIL(){
		Answer( "FB_ReAuthFAIL" );
	}
	
	void SetUserPic( Texture2D _pic ){
		t2d_UserPic = _pic;
	}
	void DataLoadOK(){ // then the friends' scores
		FBCP.LoadGameFriends( str_AppID, m_FB.GetGameFriends(),
			_res => Answer( _res < 0 ? "FB_DataLoadFAIL" : "FB_DataLoadOK" ) );
	}
	void DataLoadFAIL(){
		Answer( "FB_DataLoadFAIL" );
	}
	
	void SaveScoreOK(){
		PlayerPrefs.SetInt( "FB_HiScore", i_Score );
		Answer( "FB_SaveScoreOK" );
	}
	void SaveScoreFAIL(){
		Answer( "FB_SaveScoreFAIL" );
	}
	#endregion
}
