/*
 * Drives the profile and coin panels. Setup picks one of three paths: a silent auto-login through
 * m_FBCP, an already valid session, or a guest view. The guest and valid-session paths grow both
 * panels and call CheckExtrasShop at once, while the auto-login path waits for a callback in the
 * Callbacks region; those callbacks are reached by message name. Button handlers open m_MSG
 * prompts whose YES_/NO_ replies share the name passed to Show. Spending coins runs as a chain of
 * iTween completion callbacks that ends in m_Shop.DeductFinished, and Update polls flags each
 * frame to spin loaders, end the store wait and play the first-login reward.
 */
using UnityEngine;
using System;

public class FBProfileBH : MonoBehaviour {
	public FBCP m_FBCP;
	public MSGYNBH m_MSG;
	public ShopBH m_Shop;
	public ExtrasShopBH m_Extras;
	
	public UISprite UI_Loading;
	public UIPanel UI_Window;
	public UITexture UI_Pic;
	public UILabel UI_Name;
	public UILabel UI_Score;
	
	public UIPanel UI_CoinPanel;
	public UILabel UI_Coins;
	public UILabel UI_CoinsDeduct;
	public GameObject go_FreeCoins;
	public GameObject go_PlusCoins;
	
	public ButtonBH BTN_FB;
	public ButtonBH BTN_Reset;
	public ButtonBH BTN_Coins;
	public UISprite UI_CoinLoading;
	public MultiParticle mp_Coins;
	
	public Texture2D t2d_default;
	
	/// <summary>
	/// b_Ready is set once a profile (guest or logged in) is shown and cleared by Reset; b_Loading
	/// makes Update spin the login loader.
	/// </summary>
	public bool b_Ready;
	public bool b_Loading;
	/// <summary>
	/// b_autoLogin hides the success popup for logins Setup starts on its own; b_Waiting4Store
	/// keeps Update polling m_Extras; b_After1stLogin defers the coin burst until the message box
	/// closes.
	/// </summary>
	bool b_autoLogin;
	bool b_Logged;
	bool b_Waiting4Store;
	bool b_After1stLogin;
	
	/// <summary>
	/// Scratch vector used by OnDeductAlpha and AfterChangeCoins to build the deduct label
	/// position.
	/// </summary>
	Vector3 v3aux;

	void Start(){
		v3aux = Vector3.one;
	}
	
	/// <summary>
	/// Both panels are activated before any tween starts on them; an FB_Setup of 1 selects the
	/// Facebook paths, and any other value shows the guest profile.
	/// </summary>
	public void Setup(){
		UI_Window.gameObject.SetActive(true);
		UI_CoinPanel.gameObject.SetActive(true);
		
		if( PPrefs.GetInt( "FB_Setup", 0 ) == 1 ){ // ya config inicial
			b_Logged = m_FBCP.isSessionValid();
			
			// An invalid session starts a login with the loader on, marked as unprompted through
			// b_autoLogin.
			if( !b_Logged ){
				UI_Loading.gameObject.SetActive(true);
				b_Loading = true;
				b_autoLogin = true;
				m_FBCP.loginWithGO( gameObject, 0 );
			}else{
				b_autoLogin = false;
				FBLoginSuccess();
			}
		}else{
			if( PPrefs.GetInt( "FB_1stLogin", 0 ) != 1 ){
				go_FreeCoins.SetActive( true ); // offer free coins
			}
			UI_Pic.mainTexture = t2d_default;
			UI_Name.text = "You";
			UI_Loading.gameObject.SetActive(false);
			TogglePanel( UI_Window.gameObject, true );
			TogglePanel( UI_CoinPanel.gameObject, true );
			CheckExtrasShop();
			b_Ready = true;
		}
		// A stored HighSound of -1 is shown as 0; any other value is shown as is.
		int score = PPrefs.GetInt("HighSound", 0);
		if( score == -1 ){
			score = 0;
		}
		
		UI_Score.text = score.ToString();
		
		UI_Coins.text = PPrefs.GetInt( "PlayerCoins", 0 ).ToString();
	}
	
	/// <summary>
	/// Collapses both panels to zero x scale, the state TogglePanel grows them from, and parks this
	/// object at local y 30; the coin panel takes the window's y and z scale because the same
	/// vector is assigned to both.
	/// </summary>
	public void Reset(){
		Vector3 v3 = UI_Window.transform.localScale;
		v3.x = 0;
		UI_Window.transform.localScale = v3;
		UI_CoinPanel.transform.localScale = v3;
		v3 = transform.localPosition;
		v3.y = 30;
		transform.localPosition = v3;
		UI_Window.gameObject.SetActive(false);
		UI_CoinPanel.gameObject.SetActive(false);
		b_Ready = false;
		b_Loading = false;
	}
	
	/// <summary>
	/// Only the x scale is tweened, to 1 or 0 over 0.2 seconds.
	/// </summary>
	void TogglePanel( GameObject _go, bool _b ){
		float sa = (_b)? 1f : 0f;
		iTween.ScaleTo( _go, iTween.Hash(	"x", sa,
			"time", 0.2f) );
	}
	
	public void HighlightCoins(){
		iTween.ValueTo( gameObject, iTween.Hash(	"from", Color.red,
												"to", Color.white,
												"time", 0.25f,
												"onupdate", "OnHLCoins"	) );
	}
	
	void OnHLCoins( Color _c ){
		UI_Coins.color = _c;
	}
	
	/// <summary>
	/// Moves this object to local y _f and opens or closes only the window panel, not the coin
	/// panel.
	/// </summary>
	public void MoveTo( float _f, bool _b ){
		iTween.MoveTo( gameObject, iTween.Hash(	"y", _f, "time", 0.25f, "isLocal", true ) );
		TogglePanel( UI_Window.gameObject, _b );
	}
	
	/// <summary>
	/// First link of the chain BeginDeduct, AfterDeductAlpha, AfterChangeCoins, DeductDone. The
	/// stored balance changes at once, e.g. 1200 with _i of 500 saves 700, but UI_Coins keeps its
	/// old text until ChangeCoins runs mid-chain.
	/// </summary>
	public void DeductCoins( int _i ){ // quita monedas
		b_Waiting4Store = false;
		UI_CoinLoading.gameObject.SetActive(false);
		BTN_Coins.gameObject.SetActive(false);
		go_PlusCoins.SetActive( false );
		
		UI_CoinsDeduct.text = "- " + _i;
		int newcoins = PPrefs.GetInt( "PlayerCoins", 0 ) - _i;
		PPrefs.SetInt( "PlayerCoins", newcoins );
		
		iTween.ScaleTo( UI_CoinPanel.gameObject, iTween.Hash(	"x", 1.5f,
																"y", 1.5f,
																"time", 0.4f,
																"oncompletetarget", gameObject,
																"oncomplete", "BeginDeduct" ) );
	}
	
	/// <summary>
	/// Packs the label position into r, g and b and its alpha into a, so one colour tween both
	/// moves and fades it: x goes from 80 to 95 and alpha from 0 to 1, while y and z stay the same.
	/// The Color constructor does not clamp, so 80 and 95 survive.
	/// </summary>
	void BeginDeduct(){ // slide down whole label making it visible
		iTween.ValueTo( gameObject, iTween.Hash(	"from", new Color(
													80,
													UI_CoinsDeduct.transform.localPosition.y,
													UI_CoinsDeduct.transform.localPosition.z,
													0
													),
												"to", new Color(
													95,
													UI_CoinsDeduct.transform.localPosition.y,
													UI_CoinsDeduct.transform.localPosition.z,
													1
													),
												"time", 0.25f,
												"onupdate", "OnDeductAlpha",
												"oncomplete", "AfterDeductAlpha"
												) );
	}
	
	/// <summary>
	/// Unpacks the tweened colour; halfway through, the label sits at x 87.5 with alpha 0.5.
	/// </summary>
	void OnDeductAlpha( Color v4 ){ // fade it in and out
		v3aux.x = v4.r;
		v3aux.y = v4.g;
		v3aux.z = v4.b;
		UI_CoinsDeduct.transform.localPosition = v3aux;
		UI_CoinsDeduct.alpha = v4.a;
	}

	/// <summary>
	/// ScaleFrom starts the coin label at zero height and grows it back after 0.5 seconds, calling
	/// ChangeCoins as it starts, so the new balance appears while it grows.
	/// </summary>
	void AfterDeductAlpha(){ // change coins
		Statics.PlaySound( UI_Coins.gameObject, iTween.Hash(	"audioclip", a_Cash,
																"delay", 0.5f
																) );
		iTween.ScaleFrom( UI_Coins.gameObject, iTween.Hash( "y", 0f, 
															"time", 0.5f,
															"delay", 0.5f,
															"onstarttarget", gameObject,
															"onstart", "ChangeCoins",
															"oncompletetarget", gameObject,
															"oncomplete", "AfterChangeCoins"
															) );
	}
	
	public void ChangeCoins(){
		UI_Coins.text = PPrefs.GetInt( "PlayerCoins", 0 ).ToString();
	}
	
	/// <summary>
	/// Hides the deduct label and puts it back at x 80, where BeginDeduct expects it to start, then
	/// shrinks the panel back to 1.
	/// </summary>
	void AfterChangeCoins(){
		UI_CoinsDeduct.alpha = 0;
		v3aux = UI_CoinsDeduct.transform.localPosition;
		v3aux.x = 80;
		UI_CoinsDeduct.transform.localPosition = v3aux;
		iTween.ScaleTo( UI_CoinPanel.gameObject, iTween.Hash(	"x", 1f,
																"y", 1f,
																"time", 0.4f,
																"oncompletetarget", gameObject,
																"oncomplete", "DeductDone" ) );
	}
	
	void DeductDone(){
		m_Shop.DeductFinished();
	}

	#region Button Methods
	/// <summary>
	/// The reply name FBLogin matches YES_FBLogin and NO_FBLogin below.
	/// </summary>
	void FBClicked(){ // get FB
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show( "Connect with Facebook to check your friends' high score and compete for the top position!", 
					gameObject, "FBLogin" );
	}
	/// <summary>
	/// Clears the stored high score, then calls loginWithGO with 2; the login paths here pass 0 and
	/// reauthorization passes 3.
	/// </summary>
	void FBResetScore(){
		PPrefs.SetInt( "HighSound", 0 );
		Debug.Log( "Resetting HighSound " + PPrefs.GetInt("HighSound", 0) );
		m_FBCP.loginWithGO( gameObject, 2 );
	}
	
	void MoreCoinsClicked(){
		m_Extras.ShowWindow();
		go_PlusCoins.SetActive( false );
	}

	/// <summary>
	/// A login the user asked for clears b_autoLogin, so the success popup appears.
	/// </summary>
	void YES_FBLogin(){
		m_MSG.SetLoading(true);
		b_autoLogin = false;
		m_FBCP.loginWithGO( gameObject, 0 );
	} void NO_FBLogin(){
		m_FBCP.logout();
		m_MSG.Hide();
	}
	
	void YES_ReAuth(){
		TogglePanel( UI_Window.gameObject, true );
		TogglePanel( UI_CoinPanel.gameObject, true );
		m_MSG.SetLoading(true);
		m_FBCP.loginWithGO( gameObject, 3 );
	} void NO_ReAuth(){
		m_FBCP.logout();
		m_MSG.Hide();
	}
	
	void FBReAuth(){
		m_MSG.gameObject.SetActive(true);
		m_MSG.Show( "Do you want to authorize [99AA22]Bedazzled HD[-] to post in your timeline? " +
					"(This app will never post without your permission.)",
						gameObject, "ReAuth" );
		
	}
	#endregion
	
	#region Callbacks
	/// <summary>
	/// Adds 500 to the stored balance, e.g. 40 becomes 540, and sets b_After1stLogin so Update
	/// plays the reward once the message closes.
	/// </summary>
	void FB1stLogin(){ // give coins once and for all
		int coins = PPrefs.GetInt( "PlayerCoins", 0 ) + 500;
		PPrefs.SetInt( "PlayerCoins", coins );
		UI_Coins.text = coins.ToString();
		b_After1stLogin = true;
		go_FreeCoins.SetActive( false );
		
		m_MSG.Show( "Facebook login successful!\nYou got 500 coins!" );
		FBLoginSuccess();
	}
	
	/// <summary>
	/// Shared end of every successful login, including a valid session found in Setup; it shows
	/// m_FBCP's picture and the FB_Name pref.
	/// </summary>
	void FBLoginSuccess(){
		b_Logged = true;
		if( !b_autoLogin ){
			m_MSG.Show( "Facebook login successful!" );
		}
		b_Loading = false;
		UI_Loading.gameObject.SetActive(false);
		BTN_FB.gameObject.SetActive(false);
		go_FreeCoins.SetActive( false );

		UI_Pic.mainTexture = m_FBCP.t2d_UserPic;
		UI_Name.text = PPrefs.GetString( "FB_Name", String.Empty );
		b_Ready = true;

		TogglePanel( UI_Window.gameObject, true );
		TogglePanel( UI_CoinPanel.gameObject, true );
		CheckExtrasShop();
	}
	
	/// <summary>
	/// Falls back to the guest profile and shows the Facebook button again.
	/// </summary>
	void FBLoginFail(){
		
		m_MSG.Show( "Couldn't connect to Facebook. Please try again some other time." );
		b_Loading = false;
		b_Logged = false;
		UI_Loading.gameObject.SetActive(false);
		BTN_FB.gameObject.SetActive(true);
		UI_Pic.mainTexture = t2d_default;
		UI_Name.text = "You";
		TogglePanel( UI_Window.gameObject, true );
		TogglePanel( UI_CoinPanel.gameObject, true );
		CheckExtrasShop();
	}
	
	/// <summary>
	/// Unlike Setup, this does not map -1 to 0.
	/// </summary>
	void FBPostedScore(){
		UI_Score.text = PPrefs.GetInt( "HighSound", 0 ).ToString();
	}
	#endregion
	
	/// <summary>
	/// Spinners turn one degree per frame, so their speed follows the frame rate.
	/// </summary>
	void Update () {
		if( b_Loading ){
			UI_Loading.transform.Rotate( 0, 0, -1 );
		}
		// On an internet failure only the spinner is hidden; the buy button stays hidden.
		if( b_Waiting4Store ){ // waiting f/ store to load
			UI_CoinLoading.transform.Rotate( 0, 0, -1 );
			if( m_Extras.b_Ready ){
				b_Waiting4Store = false;
				UI_CoinLoading.gameObject.SetActive(false);
				BTN_Coins.gameObject.SetActive(true);
				go_PlusCoins.SetActive( true );
			}else if( m_Extras.b_InternetFail ){
				b_Waiting4Store = false;
				UI_CoinLoading.gameObject.SetActive(false);
			}
		}
		if( b_After1stLogin && !m_MSG.isShown() ){
			b_After1stLogin = false;
			mp_Coins.gameObject.SetActive(true);
			
			mp_Coins.Setup(0f);
			
			Statics.PlaySound( gameObject, iTween.Hash(	"audioclip", a_Cash ) );
		}
	}
	
	/// <summary>
	/// If the store is not ready, starts its connection and leaves the wait to Update; otherwise
	/// shows the buy controls at once.
	/// </summary>
	void CheckExtrasShop(){
		if( !m_Extras.b_Ready ){ // Extras Shop not ready yet, so we start it up!
			UI_CoinLoading.gameObject.SetActive(true);
			BTN_Coins.gameObject.SetActive(false);
			m_Extras.StartConnection();
			b_Waiting4Store = true;
		}else{
			UI_CoinLoading.gameObject.SetActive(false);
			BTN_Coins.gameObject.SetActive(true);
			go_PlusCoins.SetActive( true );
		}
	}
	
	/// <summary>
	/// Played by AfterDeductAlpha and by the first-login reward in Update.
	/// </summary>
	public AudioClip a_Cash;
}
