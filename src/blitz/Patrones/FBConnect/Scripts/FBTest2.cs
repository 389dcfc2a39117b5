/*
 * Test harness for m_FB. Click handlers start login, logout, reauthorization and score sync, and
 * the FB_ callbacks switch the buttons. A successful reauthorization triggers LoadUserData, whose
 * success fills in the name, picture, scores and friend list.
 */
using UnityEngine;
using System.Collections.Generic;

using Prime31;

public class FBTest2 : MonoBehaviour {
	
	public FBCP2 m_FB;
	public ButtonBH BTN_Login;
	public ButtonBH BTN_Logout;
	public ButtonBH BTN_ReAuth;
	
	public GameObject go_FBProfile;
	public GameObject go_FBBTNS;
	
	public UITexture UI_Pic;
	public UILabel UI_Name;
	public UILabel UI_FBScore;
	public UILabel UI_MyScore;
	public UILabel UI_FBFResult;
	
	void Click_Login(){
		m_FB.Login( gameObject );
		BTN_Login.gameObject.SetActive(false);
	}
	void Click_Logout(){
		m_FB.Logout();
		BTN_Logout.gameObject.SetActive(false);
		BTN_Login.gameObject.SetActive(true);
		BTN_ReAuth.gameObject.SetActive(false);
		go_FBProfile.SetActive(false);
	}
	void Click_ReAuth(){
		m_FB.ReAuth( gameObject );
		BTN_ReAuth.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Picks 0 to 9999 (Range with ints excludes 10000) and draws again while the result equals
	/// FB_HiScore, so the shown score always differs from the Facebook one; a missing FB_HiScore
	/// reads as 0.
	/// </summary>
	void Click_RandomScore(){
		int n = UnityEngine.Random.Range( 0, 10000 );
		PlayerPrefs.SetInt( "PlayerHiScore", n );
		if( PlayerPrefs.GetInt("PlayerHiScore") == PlayerPrefs.GetInt("FB_HiScore") ){ Click_RandomScore(); }
		else{
			UI_MyScore.text = PlayerPrefs.GetInt("PlayerHiScore").ToString();
		}
	}
	void Click_SyncScore(){
		m_FB.SaveScore( PlayerPrefs.GetInt("PlayerHiScore") );
	}
	
	void FB_LoginOK(){
		Debug.Log("FB_LoginOK!");
		BTN_Logout.gameObject.SetActive(true);
		BTN_ReAuth.gameObject.SetActive(true);
	}
	void FB_LoginFAIL(){
		Debug.Log("FB_LoginFAIL!");
		BTN_Login.gameObject.SetActive( true );
	}
	
	void FB_ReAuthOK(){
		Debug.Log("FB_ReAuthOK!");
		m_FB.LoadUserData(gameObject);
	}
	void FB_ReAuthFAIL(){
		Debug.Log("FB_ReAuthFAIL!");
		BTN_ReAuth.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Friend text is built only for a non-empty list, one line per friend such as "name - 320"; an
	/// empty list clears the label.
	/// </summary>
	void FB_DataLoadOK(){
		UI_Pic.mainTexture = m_FB.GetUserPic();
		UI_Name.text = PlayerPrefs.GetString("FB_Name", string.Empty );
		UI_FBScore.text = PlayerPrefs.GetInt( "FB_HiScore" ).ToString();
		UI_MyScore.text = PlayerPrefs.GetInt( "PlayerHiScore" ).ToString();
		List<FBFriend> l_Friends = m_FB.GetGameFriends();
		string str_Friends = string.Empty;
		if( l_Friends.Count > 0 ){
			str_Friends = "- FBF Friends with Score -\n\n";
			for( int i=0; i<l_Friends.Count; i++ ){
				str_Friends += l_Friends[i].name + " - " + l_Friends[i].score + "\n";
			}
			str_Friends += "---------";
		}
		UI_FBFResult.text = str_Friends;
		go_FBProfile.SetActive(true);
	}
	/// <summary>
	/// A failed data load logs out and restores the login button.
	/// </summary>
	void FB_DataLoadFAIL(){
		Click_Logout();
	}
	
	void FB_SaveScoreOK(){
		Debug.Log("FB_SaveScoreOK");
		UI_FBScore.text = PlayerPrefs.GetInt( "FB_HiScore" ).ToString();
	}
	void FB_SaveScoreFAIL(){
		Debug.Log("FB_SaveScoreFAIL");
		UI_FBScore.text = "????";
	}
}
