/*
 * Ranking panel for the game-over screen. Once PPrefs marks Facebook as set up, the panel fetches
 * the friends list once through FBCP and builds the ranking in FBFScoreYes. Otherwise it builds a
 * fake ranking of fixed entries plus the player's stored high score. Yes/no prompts go through
 * MSGYNBH with this GameObject as target, so the YES_ and NO_ methods here receive the answers.
 * Logging in for the first time, sharing and inviting add coins to PPrefs "PlayerCoins" and
 * refresh the game-over display. Every rebuild must clear the lists and row objects through
 * ResetRanking before refilling them.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingBH : MonoBehaviour {

	public FBCP m_FBCP;
	public FaderBH m_Fader;
	public MSGYNBH m_MSG;
	public GameOverBH m_GameOver;

	public GameObject GO_Grid;
	public UIPanel UI_FriendList;
	public FriendBoxBH F_Prefab;

	//fake results
	List<FBFriend> fogf;
	bool b_FOGAdded;

	//arrays 
	List<FBFriend> list_unsorted;
	List<FBFriend> list_sorted;
	int currentF;

	List<FriendBoxBH> list_FBox;

	//list of default textures
	public Texture2D t2dDefault;
	public Texture2D[] t2dArray;

	//fb data
	byte[] byteArray;
	Texture2D mypic;

	//buttons
	public ButtonBH BTN_Connect;
	public ButtonBH BTN_Share;
	public UIPanel UI_ScoreShared;
	public ButtonBH BTN_Invite;

	//speechbubbles
	public GameObject go_SBConnect;
	public GameObject go_SBInvite;
	public GameObject go_SBShare;

	public bool b_Shown;
	bool b_FBListDone;

	void Awake()
	{
		list_unsorted = new List<FBFriend>();
		list_sorted = new List<FBFriend>();
		list_FBox = new List<FriendBoxBH>();
	}

	/// <summary>
	/// With Facebook set up, the connect button is hidden and the share and invite buttons follow
	/// the FB_Shared and FB_Invited flags. The panel scales in right away only if the friends list
	/// has already been loaded; otherwise FBFScoreYes scales it in after the list arrives.
	/// </summary>
	void SetupRNK(float _delay)
	{
		if(PPrefs.GetInt("FB_Setup",0) == 1)
		{
			BTN_Connect.gameObject.SetActive(false);
			BTN_Invite.gameObject.SetActive(true);

			//share
			if(PPrefs.GetInt("FB_Shared",0) == 1)
			{
				BTN_Share.gameObject.SetActive(false);
				UI_ScoreShared.gameObject.SetActive(true);
			}
			else
			{
				go_SBShare.gameObject.SetActive(true);
				BTN_Share.gameObject.SetActive(true);
				UI_ScoreShared.gameObject.SetActive(false);
			}

			//speech bubbles
			if(PPrefs.GetInt("FB_Invited",0) == 0)
			{
				go_SBInvite.gameObject.SetActive(true);
			}

			//check for updated friends list...
			if(!b_FBListDone) m_FBCP.loginWithGO(gameObject,1);
			else iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"time",0.2f,"delay",0.0f));
		}
		else
		{
			// The fake ranking is built only while no rows exist, so reopening the panel reuses
			// the rows already made.
			if(list_FBox.Count == 0)
			{
				AddFOGFriends();

				//add player
				FBFriend you = new FBFriend("You",PPrefs.GetInt("HighSound",0),null);
				you.isPlayer = true;
				you.pic = t2dDefault;
				list_unsorted.Add(you);

				currentF = 0;
				sortFriends();
				MakeRanking();
			}

			GetComponent<UIPanel>().enabled = true;
			
			// Only x is tweened; CloseClicked scales x back to 0, so the panel opens and closes
			// horizontally.
			iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"time",0.2f,"delay",0.0f));
			
			BTN_Share.gameObject.SetActive(false);
			UI_ScoreShared.gameObject.SetActive(false);
			BTN_Invite.gameObject.SetActive(false);
		}
		
	}

	/// <summary>
	/// b_FOGAdded stops a second batch of fake entries from being added until ResetRanking clears
	/// it.
	/// </summary>
	void AddFOGFriends()
	{
		if(!b_FOGAdded)
		{
			b_FOGAdded = true;
			//fake entries
			list_unsorted.Add(new FBFriend("Bram T.",350000,null));
			list_unsorted.Add(new FBFriend("Dario V.",300000,null));
			list_unsorted.Add(new FBFriend("Oskar N.",250000,null));
			list_unsorted.Add(new FBFriend("Peppy Pip",200000,null));
			list_unsorted.Add(new FBFriend("Greta H.",175000,null));
			list_unsorted.Add(new FBFriend("Lina R.",150000,null));
			list_unsorted.Add(new FBFriend("Milo K.",125000,null));
			list_unsorted.Add(new FBFriend("Ravi O.",100000,null));
			list_unsorted.Add(new FBFriend("Sela W.",50000,null));
			list_unsorted.Add(new FBFriend("Tomo E.",40000,null));
			list_unsorted.Add(new FBFriend("Ugo Y.",30000,null));
			list_unsorted.Add(new FBFriend("Wanda Q.",20000,null));
			list_unsorted.Add(new FBFriend("Yara L.",15000,null));
			list_unsorted.Add(new FBFriend("Zeno G.",12500,null));
			list_unsorted.Add(new FBFriend("Hugo B.",10000,null));
			list_unsorted.Add(new FBFriend("Iris J.",9000,null));
			list_unsorted.Add(new FBFriend("Kobi X.",8000,null));
			list_unsorted.Add(new FBFriend("Nola Z.",7000,null));
			list_unsorted.Add(new FBFriend("Fenn U.",5000,null));

			//just some random yet poorly picked avatars...
			for (int i = 0; i < list_unsorted.Count; i++) {
				// Each entry now in list_unsorted takes t2dArray at its own index, so after a
				// reset the array needs at least 19 textures.
				list_unsorted[i].pic = t2dArray[i];
			}
		}
	}

	/// <summary>
	/// Same recursive insertion sort as the ranking test: one call per entry, strictly higher
	/// scores go first, and ties keep arrival order. Example: the fake scores arrive in descending
	/// order and are each appended. A player added last with 180000 beats 175000 and is inserted at
	/// index 4, giving rank 5.
	/// </summary>
	void sortFriends()
	{
		if(list_sorted.Count == 0)
		{
			//add the first player
			list_sorted.Add(list_unsorted[currentF]);
		}
		else
		{
			//compare unsortedfriend with everyone in sorted until found spot
			bool foundspot = false;
			// list_sorted holds exactly currentF entries here, so the loop covers the whole sorted
			// list.
			for (int i = 0; i < currentF; i++) {
				if(list_unsorted[currentF].score > list_sorted[i].score)
				{
					list_sorted.Insert(i,list_unsorted[currentF]);
					foundspot = true;
					break;
				}
			}

			//don't forget to add if player still didn't find a spot
			if(!foundspot)list_sorted.Add(list_unsorted[currentF]);
		}

		currentF++;

		//done sorting...
		if(currentF == list_unsorted.Count) return;

		sortFriends();
	}

	void MakeRanking()
	{
		Debug.Log("MakeRanking list_sorted.Count "+list_sorted.Count);

		GameObject go;
		FriendBoxBH FC;
		for (int i = 0; i < list_sorted.Count; i++)
		{
			list_sorted[i].ranknum = i + 1;

			go = NGUITools.AddChild(GO_Grid,F_Prefab.gameObject);
			go.transform.localPosition = new Vector3(0.0f,150 - 80 * i,0.0f);

			FC = go.GetComponent<FriendBoxBH>();
			FC.Setup(list_sorted[i]);

			list_FBox.Add(FC);
		}
	}

	void ResetRanking()
	{
		//reset fake friend bool
		b_FOGAdded = false;

		//reset the rank panel clip
		Vector4 c = UI_FriendList.clipRange;
		// Setting the clip's vertical offset back to 0 returns the scrolled list to its starting
		// position for the rebuilt rows.
		c.y = 0.0f;

		UI_FriendList.clipRange = c;

		if(list_FBox.Count > 0)
		{
			for(int i = 0 ; i < list_FBox.Count ; i++)
			{
				Destroy(list_FBox[i].gameObject);
			}
		}
		list_FBox.Clear();

		list_sorted.Clear();
		list_unsorted.Clear();
	}

	public void Show(float _delay = 0.0f)
	{
		b_Shown = true;
		SetupRNK(_delay);
	}

	void ConnectClicked()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Connect with Facebook to check your friends' high score and compete for the top position!",gameObject,"FBLogin");
	}

	void ShareClicked()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Post your High Score on your Facebook timeline?",gameObject,"FBShare");
	}

	void InviteClicked()
	{
		m_FBCP.InviteFriends(gameObject);
	}

	void CloseClicked()
	{
		iTween.ScaleTo(gameObject,iTween.Hash("x",0.0f,"time",0.2f,"oncomplete","OnHidden"));
	}

	void OnHidden()
	{
		b_Shown = false;
	}

	void Logout()
	{
		m_FBCP.logout();
	}

	/// <summary>
	/// Adds to the stored total. For example, 1200 stored coins plus a 500-coin grant saves 1700,
	/// and the game-over screen then refreshes.
	/// </summary>
	void UpdateCoins(int _c)
	{
		int coins = _c;
		coins += PPrefs.GetInt("PlayerCoins",0);
		PPrefs.SetInt("PlayerCoins",coins);
		
		m_GameOver.UpdateCoins();
	}

	//functions from msg
	void YES_FBLogin()
	{
		// Leaves the box open in its loading state until a login result handler shows its outcome.
		m_MSG.SetLoading(true);
		m_FBCP.loginWithGO(gameObject,0);
	}

	void NO_FBLogin()
	{
		m_FBCP.logout();
		m_MSG.Hide();
	}

	void YES_ReAuth()
	{
		m_MSG.SetLoading(true);
		m_FBCP.loginWithGO(gameObject,3);
	}

	void NO_ReAuth()
	{
		m_FBCP.logout();
		m_MSG.Hide();
	}

	void YES_FBShare()
	{
		m_MSG.SetLoading(true);
		m_FBCP.shareNewScore(gameObject);
	}


	void FBReAuth()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Do you want to authorize [99AA22]Bedazzled HD[-] to post in your timeline? (This app will never post without your permission.)",gameObject,"ReAuth");
	}

	void FBLoginSuccess()
	{
		ResetRanking();
		SetupRNK(0.0f);
		m_GameOver.UpdateUserData();

		// The plain Show also clears the loading state that YES_FBLogin set.
		m_MSG.Show("Facebook login successful!");
	}

	void FBLoginFail()
	{
		SetupRNK(0.0f);
	}

	void FB1stLogin()
	{
		go_SBConnect.SetActive(false);

		UpdateCoins(500);
		m_GameOver.UpdateUserData();

		ResetRanking();
		SetupRNK(0.0f);

		m_MSG.Show("Facebook login successful! You got 500 coins!");
	}

	public void FBFScoreYes()
	{
		b_FBListDone = true;

		ResetRanking();

		List<FBFriend> friendlist = m_FBCP.getFriendsList();

		//add the friends
		if(friendlist == null || friendlist.Count == 0)
		{
			//no friends...
			AddFOGFriends();
		}
		else
		{
			Debug.Log("got friends... "+friendlist.Count);
			// A list of fewer than four friends is padded with the fake entries, which keeps the
			// ranking populated.
			if(friendlist.Count < 4)
			{
				AddFOGFriends();
			}

			foreach (FBFriend f in friendlist)
			{
				list_unsorted.Add(f);
			}
		}
		
		//add player data from oncallback
		FBFriend you = new FBFriend(PPrefs.GetString("FB_Name",""),PPrefs.GetInt("HighSound",0),null);
		you.isPlayer = true;
		you.fromFB = true;
		// Unlike the ranking test, the player's picture comes from FBCP's stored texture instead
		// of being decoded again from PPrefs.
		you.pic = m_FBCP.t2d_UserPic;
		list_unsorted.Add(you);
		
		currentF = 0;
		sortFriends();
		MakeRanking();

		iTween.ScaleTo(gameObject,iTween.Hash("x",1.0f,"time",0.2f));

	}

	public void FBFScoreNo()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Couldn't connect to Facebook! Please check your connection.");
	}

	public void FBFScoreFail()
	{
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Couldn't connect to Facebook! Please check your connection.");
	}

	//Share your HIGH SCORE result...
	public void FBShareHS(bool _result)
	{
		if(_result)
		{
			m_MSG.Show("Successfully shared!\nYou got 100 coins!");
			UpdateCoins(100);
			go_SBShare.gameObject.SetActive(false);
			// Storing the flag makes later SetupRNK calls show the shared label instead of the
			// share button and bubble.
			PPrefs.SetInt("FB_Shared",1);

			BTN_Share.gameObject.SetActive(false);
			UI_ScoreShared.gameObject.SetActive(true);
		}
		else
		{
			m_MSG.Show("ERROR! Your high score couldn't be shared! Please check your connection.");
		}
	}

	public void FBDialogY()
	{
		//add coins to player
		PPrefs.SetInt("FB_Invited",1);
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show("Invited Successfully!\nYou got 100 coins!");
		UpdateCoins(100);

		go_SBInvite.gameObject.SetActive(false);
	}
	public void FBDialogN()
	{

	}
}
