/*
 * Drives Facebook test buttons through FBCP and mirrors FBCP's log string into a label every
 * frame. Login fills the user's name and picture from values stored in PPrefs. Two paths build a
 * ranking: a fixed set of fake entries, or the FBCP friends list, each with the player added. Both
 * fill list_unsorted, run the recursive insertion sort into list_sorted, then create one
 * FriendBoxBH per entry under GO_Grid. The FB-prefixed handlers write a line to the log or rebuild
 * that ranking.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBtest : MonoBehaviour {

	public FBCP m_FBCP;

	//log
	public GameObject go_log;
	public UILabel UI_Log;

	//fb user
	public GameObject go_FBButtons;
	public UITexture UI_Pic;
	public UILabel UI_Name;
	
	//FB forward ss test
	public UIPanel UI_Ranking;
	public GameObject GO_Grid;
	public FriendBoxBH F_Prefab;
	
	public bool b_Log;

	byte[] byteArray;
	Texture2D mypic;
	public Texture2D t2dDefault;
	public Texture2D[] t2dArray;

	//arrays
	List<FBFriend> fogf;	//fog friends (temp)
	List<FBFriend> list_unsorted;
	List<FBFriend> list_sorted;
	int currentF;

	List<FriendBoxBH> list_FBox;

	public ButtonBH btn_Login;
	public ButtonBH btn_Logout;

	/// <summary>
	/// The sort lists must exist before any ranking is built; list_FBox is created only by
	/// MakeRanking.
	/// </summary>
	void Start () {

		list_unsorted = new List<FBFriend>();
		list_sorted = new List<FBFriend>();

	}

	void FBLogin()
	{
		m_FBCP.loginWithGO(gameObject,0);
		btn_Logout.Reset();
	}

	void FBLogout()
	{
		m_FBCP.logout();
		go_FBButtons.SetActive(false);
		UI_Pic.mainTexture = t2dDefault;
		UI_Name.text = "no FB user";
		btn_Login.Reset();
	}

	void ToggleLog()
	{
		b_Log = !b_Log;
		go_log.SetActive(b_Log);
	}

	void Update()
	{
		UI_Log.text = m_FBCP.logstr;
	}

	void ClearLog()
	{
		m_FBCP.logstr = string.Empty;
		UI_Log.text = string.Empty;
	}

	void ShowFOGRanking()
	{
		//clear arrays
		if(list_sorted.Count > 0)
		{
			// list_sorted is non-empty only after a ranking has been built, and MakeRanking
			// creates list_FBox in that same pass, so this guard keeps the loop away from a list
			// that does not exist yet.
			for(int i = 0 ; i < list_FBox.Count ; i++) Destroy(list_FBox[i].gameObject);
		}
		list_sorted.Clear();
		list_unsorted.Clear();

		fogf = new List<FBFriend>();
		fogf.Add(new FBFriend("Pim",40,null));
		fogf.Add(new FBFriend("Rolo",115,null));
		fogf.Add(new FBFriend("tavi",4,null));
		fogf.Add(new FBFriend("wenna",2,null));
		fogf.Add(new FBFriend("quill",8,null));

		//fake pics for fog
		for (int i = 0; i < 5; i++) {
			// Reads indexes 1 to 5, so t2dArray needs at least six textures.
			fogf[i].pic = t2dArray[i+1];
		}

		FBFriend you = new FBFriend("You",90,null);
		you.isPlayer = true;
		you.fromFB = true;
		you.pic = t2dDefault;

		list_unsorted.Add(you);
		for (int i = 0; i < fogf.Count; i++) {
			list_unsorted.Add(fogf[i]);
		}

		currentF = 0;
		sortFriends();
		MakeRanking();
	}

	/// <summary>
	/// Recursive insertion sort, one call per entry of list_unsorted, so that list must hold at
	/// least one entry. Each entry goes before the first sorted entry with a lower score, so ties
	/// keep arrival order. Example: the scores 90, 40, 115, 4, 2, 8 become 115, 90, 40, 8, 4, 2,
	/// with 8 inserted at index 3 because it beats 4.
	/// </summary>
	void sortFriends()
	{
		if(list_sorted.Count == 0)
		{
			//add the 1st player
			list_sorted.Add(list_unsorted[currentF]);
		}
		else
		{
			//compare unsortedfriend with everyone in sorted until found spot
			bool foundspot = false;
			// At this point list_sorted holds exactly currentF entries, so currentF bounds every
			// valid index.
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
		list_FBox = new List<FriendBoxBH>();
		GameObject go;
		FriendBoxBH FC;

		for (int i = 0; i < list_sorted.Count; i++)
		{
			list_sorted[i].ranknum = i + 1;

			go = NGUITools.AddChild(GO_Grid,F_Prefab.gameObject);
			// Rows are stacked 80 units apart from y = 150 downward: 150, 70, -10, and so on.
			go.transform.localPosition = new Vector3(0.0f,150 - 80 * i,0.0f);

			FC = go.GetComponent<FriendBoxBH>();
			FC.Setup(list_sorted[i]);

			list_FBox.Add(FC);
		}
	}

	void SaveRandomScore()
	{
		// The upper bound is exclusive for the int overload, so the score is between 0 and 9999.
		int randomscore = Random.Range(0,10000);

		//test saving a high score
		PPrefs.SetInt("HighSound",randomscore);

		m_FBCP.loginWithGO(gameObject,2);
	}

	void PostCurrentScore()
	{
		m_FBCP.shareNewScore(gameObject);
	}

	void GetFBFriendsData()
	{
		m_FBCP.loginWithGO(gameObject,1);
	}

	void StartInvite()
	{
		m_FBCP.InviteFriends(gameObject);
	}

	void FBReAuth()
	{
		UI_Log.text += "\ntest FBReAuth";
		m_FBCP.loginWithGO(gameObject,3);
	}

	void FB_1stLogin()
	{
		FBLoginSuccess();
	}

	void FBLoginSuccess()
	{
		UI_Log.text += "\ntest FBLoginSuccess";

		go_FBButtons.SetActive(true);

		//set up user's name and photo
		UI_Name.text = PPrefs.GetString("FB_Name","");

		// The picture is stored as a base64 string. LoadImage resizes the texture to the decoded
		// image, so the stored width and height only set the starting size.
		byteArray = System.Convert.FromBase64String(PPrefs.GetString("FB_PicStr",""));
		mypic = new Texture2D(PPrefs.GetInt("FB_PicW",0), PPrefs.GetInt("FB_PicH",0));
		mypic.LoadImage(byteArray);
		UI_Pic.mainTexture = mypic;
	}

	void FBLoginFail()
	{
		UI_Log.text += "\ntest FBLoginFail!";
	}

	void FB1stLogin()
	{
		UI_Log.text += "\ntest FB1stLogin!";
	}

	public void FBFScoreYes()
	{
		m_FBCP.logthis("test FBFScoreYes!");

		//clear arrays
		if(list_sorted.Count > 0)
		{
			for(int i = 0 ; i < list_FBox.Count ; i++)
			{
				Destroy(list_FBox[i].gameObject);
			}
		}
		list_sorted.Clear();
		list_unsorted.Clear();

		//add player data from oncallback
		FBFriend you = new FBFriend(PPrefs.GetString("FB_Name",""),PPrefs.GetInt("HighSound",0),null);
		you.isPlayer = true;
		you.fromFB = true;

		byteArray = System.Convert.FromBase64String(PPrefs.GetString("FB_PicStr",""));
		mypic = new Texture2D(PPrefs.GetInt("FB_PicW",0), PPrefs.GetInt("FB_PicH",0));
		mypic.LoadImage(byteArray);

		you.pic = mypic;
		list_unsorted.Add(you);

		List<FBFriend> friendlist = m_FBCP.getFriendsList();
		foreach (FBFriend f in friendlist)
		{
			list_unsorted.Add(f);
		}
		
		currentF = 0;
		sortFriends();
		MakeRanking();

	}

	public void FBFScoreNo()
	{
		UI_Log.text += "\ntest FBFScoreNo!";
	}

	public void FBFScoreFail()
	{
		UI_Log.text += "\ntest FBFScoreFail!";
	}

	public void FBShareHS(bool _result)
	{
		m_FBCP.logthis("test FBShareHS! -> "+_result);
	}

	void FBDialogY()
	{
		m_FBCP.logthis("FBDialogY!");
	}
	void FBDialogN()
	{
		m_FBCP.logthis("FBDialogN!");
	}
}
