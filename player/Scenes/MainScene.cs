// Builds the MAINtest scene as its scene file holds it: title, shops, profile, board, HUD and windows, wired.
using UnityEngine;
using static Build;

static class MainScene
{
	/// <summary>
	/// Session sets this from --amazon before any scene loads; IntroScene.Ads and the coin store
	/// both read it while they are built.
	/// </summary>
	public static bool Amazon;

	/// <summary>
	/// Sprite and object names of the power-ups. The index gives each one its i_ID, price and
	/// place: pwr_bomb is index 3, so it costs 100 × 4 = 400 and stands at x = -210 + 70 × 3 = 0.
	/// </summary>
	static readonly string[] a_PWRs = { "pwr_dice", "pwr_x2", "pwr_pearl", "pwr_bomb", "pwr_timer", "pwr_hammer", "pwr_hand" };

	public static void Build()
	{
		GameObject ads = GameObject.Find("Ads");
		// MAINtest loaded by itself makes the Ads that the Intro leaves behind.
		AdManager ad = ads != null ? ads.GetComponent<AdManager>() : IntroScene.Ads();

		// The roots, in the order their Start runs.
		Camera cam = Add<Camera>("Camera");
		// Clips puts a blank clip in every public AudioClip field, so scripts that play sounds
		// find no empty field.
		MusicController mc = Clips(Add<MusicController>("MusicController"));
		FBCP fb = FacebookScenes.FacebookObject(null);
		StartUpGameObject gj = Add<StartUpGameObject>("StartUpGameObject");
		FaderBH fader = Add<FaderBH>("Fader");
		// It is built inactive and scaled to 0 × 0. Session's Visible rejects any scale under
		// 0.001, so the box stays out of reach even once active until its script scales it up.
		MSGYNBH msg = Put(Add<MSGYNBH>("MSG", null, false), 0, 0, 0, 0);
		ExtrasShopBH extras = Clips(Add<ExtrasShopBH>("ExtrasShop"));
		FBProfileBH profile = Clips(Put(Add<FBProfileBH>("Profile"), 0, 30));
		// y -700 is past the ±480 that Session counts as on screen, so the shop starts both
		// inactive and off screen.
		ShopBH shop = Clips(Put(Add<ShopBH>("Shop", null, false), 0, -700));
		OptionsBH opt = Add<OptionsBH>("Options", null, false);
		Camera jwlCam = Add<Camera>("JWLCamera", null, false);
		// The board and the HUD start inactive at x 1000, beyond the ±480 screen edge.
		JWLManager jwl = Clips(Put(Add<JWLManager>("JWLManager", null, false), 1000, 0));
		HUDManager hud = Clips(Put(Add<HUDManager>("HUD", null, false), 1000, 0));
		TitleBH title = Clips(Add<TitleBH>("Title"));

		// The music source loops, so a track keeps playing until it is stopped or replaced.
		mc.gameObject.AddComponent<AudioSource>().loop = true;

		GameObject fa = fader.gameObject;
		fader.UI_Panel = fa.AddComponent<UIPanel>();
		// The collider spans 960 × 960, which is the whole ±480 area Session treats as the screen.
		Box(fa, 960, 960);
		Sprite("UI_BG", fa, "black");
		fader.UI_Whirl = Sprite("UI_Whirl", fa, "whirl", false);
		fader.UI_Label = Put(Label("UI_Label", fa, "Loading...", false), 0, -80);

		GameObject ms = msg.gameObject;
		msg.UI_MSGPanel = Add<UIPanel>("UI_MSGPanel", ms);
		GameObject mp = msg.UI_MSGPanel.gameObject;
		msg.UI_MSG = Put(Label("UI_MSG", mp), 0, 40);
		msg.UI_Loading = Put(Sprite("UI_Loading", mp, "whirl", false), 0, -80);
		// YES and NO sit at ±90 and OK sits between them, all at y -80 and all inactive. MSGYNBH
		// decides which of them appear.
		msg.BTN_YES = Put(Button("BTN_YES", mp, ms, "YESClicked", "Yes", false), -90, -80);
		msg.BTN_NO = Put(Button("BTN_NO", mp, ms, "NOClicked", "No", false), 90, -80);
		msg.BTN_OK = Put(Button("BTN_OK", mp, ms, "OKClicked", "OK", false), 0, -80);

		// Coin store: its window, the not-enough-coins window and the front fader over both.
		GameObject ex = extras.gameObject;
		extras.m_MC = mc;
		extras.m_Profile = profile;
		extras.m_Ad = ad;
		extras.m_IOSListener = ex.AddComponent<IOSIAPListener>();
		extras.b_Amazon = Amazon;
		if (Amazon) extras.m_Amazon = ex.AddComponent<AmazonPurchase>();
		extras.UI_BFader = Sprite("UI_BFader", ex, "black");
		// It starts fully transparent, and Visible multiplies by alpha, so the dimmer is neither
		// listed nor touchable until it fades in.
		extras.UI_BFader.alpha = 0;
		// Scale 0 keeps the window hidden until the store scales it up. The not-enough-coins
		// window below is built the same way.
		extras.UI_Window = Put(Add<UIPanel>("UI_Window", ex, false), 0, 0, 0, 0);
		GameObject ew = extras.UI_Window.gameObject;
		extras.TXT_Coins = Put(Label("TXT_Coins", ew), 0, 220);
		// go_Offer and go_NoAds share the spot at (0, 160), and both start hidden.
		extras.go_Offer = Put(Label("go_Offer", ew, "Any purchase removes the ads!", false), 0, 160).gameObject;
		extras.go_NoAds = Put(Label("go_NoAds", ew, "Ads removed. Thank you!", false), 0, 160).gameObject;
		// The Redeem button and the working whirl share the spot at (-120, -250).
		extras.BTN_Redeem = Put(Button("BTN_Redeem", ew, ex, "RedeemClicked", "Redeem", false), -120, -250);
		extras.GO_Working = Put(Sprite("GO_Working", ew, "whirl", false), -120, -250).gameObject;
		Put(Button("BTN_Close", ew, ex, "CloseWindow", "Close"), 120, -250);
		extras.UI_NMCFader = Sprite("UI_NMCFader", ex, "black");
		extras.UI_NMCFader.alpha = 0;
		extras.UI_NMC = Put(Add<UIPanel>("UI_NMC", ex, false), 0, 0, 0, 0);
		GameObject en = extras.UI_NMC.gameObject;
		Put(Label("UI_Title", en, "Not enough coins!"), 0, 220);
		Put(Button("BTN_Close", en, ex, "CloseNMC", "Close"), 0, -250);
		extras.a_Extras = new ExtraItemBH[3];
		extras.a_ECItems = new ExtraItemBH[3];
		// Both windows get item i built by ExtraItem, so in either window item i's Buy button
		// calls the same TryBuy(i+1) on the store.
		for (int i = 0; i < 3; i++)
		{
			extras.a_Extras[i] = ExtraItem(i, ew, ex);
			extras.a_ECItems[i] = ExtraItem(i, en, ex);
		}
		// Inactive and at alpha 0, so its whirl, result and OK button count as invisible until
		// both change.
		extras.UI_FFader = Add<UIPanel>("UI_FFader", ex, false);
		extras.UI_FFader.alpha = 0;
		GameObject ef = extras.UI_FFader.gameObject;
		Sprite("UI_BG", ef, "black");
		extras.UI_Whirl = Sprite("UI_Whirl", ef, "whirl");
		// Only the component is disabled, not the object. Session's Labels skips disabled labels
		// in the same way.
		extras.UI_Whirl.enabled = false;
		extras.UI_Result = Sprite("UI_Result", ef);
		extras.UI_Result.enabled = false;
		extras.UI_FrontLabel = Put(Label("UI_FrontLabel", ef), 0, 80);
		extras.BTN_CloseFF = Put(Button("BTN_CloseFF", ef, ex, "CloseFrontFader", "OK", false), 0, -120);
		// Fx builds the effect inactive.
		extras.mp_Coins = Fx("mp_Coins", ex);

		// Profile: name, picture and high score in UI_Window; the coins in UI_CoinPanel.
		GameObject pr = profile.gameObject;
		profile.m_FBCP = fb;
		profile.m_MSG = msg;
		profile.m_Shop = shop;
		profile.m_Extras = extras;
		profile.t2d_default = Tex();
		profile.UI_Window = Add<UIPanel>("UI_Window", pr);
		GameObject pw = profile.UI_Window.gameObject;
		profile.UI_Pic = Put(Add<UITexture>("UI_Pic", pw), -160, 0);
		profile.UI_Loading = Put(Sprite("UI_Loading", pw, "whirl", false), -160, 0);
		profile.UI_Name = Put(Label("UI_Name", pw), 0, 20);
		profile.UI_Score = Put(Label("UI_Score", pw), 0, -20);
		profile.BTN_FB = Put(Button("BTN_FB", pw, pr, "FBClicked", "Connect"), 180, 20);
		profile.go_FreeCoins = Put(Label("go_FreeCoins", pw, "+500 coins!", false), 180, 60).gameObject;
		profile.BTN_Reset = Put(Button("BTN_Reset", pw, pr, "FBResetScore", "Reset score"), 180, -30);
		profile.UI_CoinPanel = Put(Add<UIPanel>("UI_CoinPanel", pr), 0, -70);
		GameObject pc = profile.UI_CoinPanel.gameObject;
		profile.UI_Coins = Label("UI_Coins", pc);
		profile.UI_CoinsDeduct = Put(Label("UI_CoinsDeduct", pc), 80, 0);
		// At alpha 0 the deduction label counts as invisible until it is faded in.
		profile.UI_CoinsDeduct.alpha = 0;
		// The plus sign, the More coins button and the loading whirl all sit at (150, 0), and all
		// start hidden.
		profile.go_PlusCoins = Put(Sprite("go_PlusCoins", pc, "plus", false), 150, 0).gameObject;
		profile.BTN_Coins = Put(Button("BTN_Coins", pc, pr, "MoreCoinsClicked", "More coins", false), 150, 0);
		profile.UI_CoinLoading = Put(Sprite("UI_CoinLoading", pc, "whirl", false), 150, 0);
		profile.mp_Coins = Fx("mp_Coins", pc);

		// Power-up shop: seven power-ups, three sections to fill, their cost and the description.
		GameObject sh = shop.gameObject;
		shop.m_Title = title;
		shop.m_Profile = profile;
		shop.m_Fader = fader;
		shop.m_ExtraShop = extras;
		shop.a_NewPWRs = new ShopPWRBH[a_PWRs.Length];
		for (int i = 0; i < a_PWRs.Length; i++)
		{
			ShopPWRBH pwr = shop.a_NewPWRs[i] = Put(Add<ShopPWRBH>(a_PWRs[i], sh), -210 + 70 * i, 120);
			pwr.m_Shop = shop;
			pwr.i_ID = i;
			pwr.i_Price = 100 * (i + 1);
			pwr.UI_Sprite = Sprite("UI_Sprite", pwr.gameObject, a_PWRs[i]);
			pwr.UI_Price = Put(Label("UI_Price", pwr.gameObject), 0, -45);
			// Each power-up's button aims at its own object's Clicked, not at the shop.
			pwr.BTN = Button("BTN", pwr.gameObject, pwr.gameObject, "Clicked");
			pwr.BTN.b_Holded = true;
		}
		// Starts transparent.
		shop.UI_FullArea = Put(Sprite("UI_FullArea", sh, "full"), 0, -60);
		shop.UI_FullArea.alpha = 0;
		shop.a_Sections = new PWRSectionBH[3];
		for (int i = 0; i < 3; i++)
		{
			// The sections stand at x -120, 0 and 120. Section n's X button calls Myn X on the
			// shop: the first calls My1X.
			PWRSectionBH sec = shop.a_Sections[i] = Put(Add<PWRSectionBH>("Section" + (i + 1), sh), -120 + 120 * i, -60);
			sec.UI_Icon = Sprite("UI_Icon", sec.gameObject, "", false);
			sec.BTN_X = Put(Button("BTN_X", sec.gameObject, sh, "My" + (i + 1) + "X", "X", false), 40, 40);
		}
		// Put needs a Component, so the bare object goes in as its transform and comes back out as
		// its gameObject. Cost starts inactive.
		shop.UI_Cost = Label("UI_Cost", Put(Go("Cost", sh, false).transform, 0, -140).gameObject);
		// A y scale of 0 keeps the description hidden until it is grown. Its 400 × 120 collider
		// makes it touchable once it shows.
		shop.m_Desc = Put(Add<ShopDescBH>("Desc", sh), 0, 220, 1, 0);
		GameObject sd = shop.m_Desc.gameObject;
		Box(sd, 400, 120);
		shop.m_Desc.UI_Sprite = Put(Sprite("UI_Sprite", sd), -150, 0);
		shop.m_Desc.TXT_Title = Put(Label("TXT_Title", sd), 0, 30);
		shop.m_Desc.TXT_Desc = Put(Label("TXT_Desc", sd), 0, -10);
		shop.BTN_Start = Put(Button("BTN_Start", sh, sh, "StartClicked", "Start"), 120, -250);
		Put(Button("BTN_Back", sh, sh, "CloseClicked", "Back"), -120, -250);

		GameObject op = opt.gameObject;
		opt.m_MC = mc;
		opt.UI_BFader = Sprite("UI_BFader", op, "black");
		opt.UI_BFader.alpha = 0;
		// The options window is hidden by scale 0, like the store's windows.
		opt.UI_Window = Put(Add<UIPanel>("UI_Window", op, false), 0, 0, 0, 0);
		GameObject ow = opt.UI_Window.gameObject;
		opt.BTN_Music = Put(Button("BTN_Music", ow, op, "ToggleMusic", "Music"), 0, 60);
		opt.BTN_Sound = Put(Button("BTN_Sound", ow, op, "ToggleSound", "Sound"), 0, 0);
		Put(Button("BTN_Close", ow, op, "CloseWindow", "Close"), 0, -80);

		// The board: jewels are added under it at (-155 + 45 col, 155 - 45 row); VFX's templates wait hidden in it.
		GameObject jm = jwl.gameObject;
		VFX vfx = Clips(jm.AddComponent<VFX>());
		jm.AddComponent<LevelReader>();
		jm.AddComponent<JWLScanner>();
		jm.AddComponent<UIPanel>();
		jwl.m_VFX = vfx;
		jwl.m_HUD = hud;
		jwl.JWLCamera = jwlCam;
		// One prefab serves as both the panel and the jewel template.
		jwl.go_Panel = jwl.go_Jewel = Jewel();
		// The mask and SFX objects are made as roots with no parent and then registered through
		// Engine.Asset, as the jewel is.
		jwl.go_Mask = Engine.Asset(Sprite("Mask", null, "mask").gameObject);
		SingleSound sfx = Add<SingleSound>("SFX");
		sfx.gameObject.AddComponent<AudioSource>();
		jwl.go_SFX = Engine.Asset(sfx.gameObject);
		jwl.UI_BGFrame = Sprite("UI_BGFrame", jm, "frame");
		// The Golden Hand label starts hidden, below the board at y -200.
		jwl.UI_FreeMode = Put(Label("UI_FreeMode", jm, "Golden Hand", false), 0, -200);
		// y 500 puts the top mask just past the ±480 edge.
		jwl.go_TopMask = Put(Sprite("go_TopMask", jm, "topmask"), 0, 500).gameObject;
		jwl.go_MatchHolder = Go("go_MatchHolder", jm);
		jwl.go_RainbowBlast = Go("go_RainbowBlast", jm, false);
		jwl.ps_RVortex = Add<ParticleSystem>("ps_RVortex", jm, false);
		jwl.ps_Thunder = Add<ParticleSystem>("ps_Thunder", jm, false);
		// The balloon starts inactive, and its collider, sprite and instruction label are each
		// disabled as well. All of them must be turned on before it can be touched or read.
		BalloonBH rb = jwl.RB_Balloon = Clips(Add<BalloonBH>("RB_Balloon", jm, false));
		rb.m_VFX = vfx;
		rb.m_JwlMgr = jwl;
		rb.g_HUD = hud.gameObject;
		rb.m_Box = Box(rb.gameObject, 200, 200);
		rb.m_Box.enabled = false;
		rb.ps_Fireworks = Add<ParticleSystem>("ps_Fireworks", rb.gameObject);
		rb.UI_Balloon = Sprite("UI_Balloon", rb.gameObject, "balloon");
		rb.UI_Balloon.enabled = false;
		rb.UI_Inst = Put(Label("UI_Inst", rb.gameObject, "Tap the balloon!"), 0, -150);
		rb.UI_Inst.enabled = false;
		vfx.m_Point = Engine.Asset(Sprite("Point", null, "star").gameObject);
		// A hidden child of the board. VFX holds it as the score pop-up.
		ScorePointBH sp = Add<ScorePointBH>("ScorePoint", jm, false);
		sp.ScoreText = Label("ScoreText", sp.gameObject);
		sp.ScoreArea = Sprite("ScoreArea", sp.gameObject, "PointArea");
		vfx.m_ScorePoint = sp.gameObject;
		vfx.m_Hint = Sprite("Hint", jm, "hint", false).gameObject;
		vfx.go_AddCoin = Fx("AddCoin", jm).gameObject;
		// Twelve power-up effects and five bonus effects are built inactive and named by index:
		// PWRFX0 to PWRFX11 and ADDFX0 to ADDFX4.
		vfx.ar_PWRFX = new GameObject[12];
		for (int i = 0; i < vfx.ar_PWRFX.Length; i++) vfx.ar_PWRFX[i] = Fx("PWRFX" + i, jm).gameObject;
		vfx.ar_ADDFX = new GameObject[5];
		for (int i = 0; i < vfx.ar_ADDFX.Length; i++) vfx.ar_ADDFX[i] = Fx("ADDFX" + i, jm).gameObject;

		// HUD: clock, score and game buttons; the messages, pause, game over and ranking go and hide with it.
		GameObject hu = hud.gameObject;
		hud.m_MC = mc;
		hud.m_Title = title;
		hud.m_JwlMgr = jwl;
		hud.m_Fader = fader;
		hud.m_Ad = ad;
		hud.m_VFX = vfx;
		hud.go_JWLCam = jwlCam.gameObject;
		// The in-game HUD panel starts inactive, so the timer, score, Pause and Hint inside it are
		// hidden.
		hud.UI_MainGameHUD = Add<UIPanel>("UI_MainGameHUD", hu, false);
		GameObject gh = hud.UI_MainGameHUD.gameObject;
		// The board and the HUD share this single TimerBH.
		TimerBH timer = jwl.m_Timer = hud.m_Timer = Clips(Put(Add<TimerBH>("Timer", gh), 0, -290));
		GameObject tg = timer.gameObject;
		timer.m_VFX = vfx;
		timer.TXT_Timer = Label("TXT_Timer", tg);
		timer.UI_Frame = Put(Sprite("UI_Frame", tg, "barframe"), 0, -30);
		timer.UI_Bar = Put(Sprite("UI_Bar", tg, "bar"), 0, -30);
		// The timer sits at y -290, so a child at local y 290 lands at 0 on the HUD panel. The
		// white flash and the snow cover the middle of the screen.
		timer.UI_WhiteScreen = Put(Sprite("UI_WhiteScreen", tg, "white", false), 0, 290);
		timer.PS_Snow = Put(Add<ParticleSystem>("PS_Snow", tg, false), 0, 290);
		// Scale 0 and inactive: the Freeze button is hidden twice over until it is offered.
		timer.BTN_Freeze = Put(Button("BTN_Freeze", tg, tg, "StartFreeze", "Freeze", false), -380, 90, 0, 0);
		ScoreManagerBH score = jwl.m_ScoreMGR = Put(Add<ScoreManagerBH>("Score", gh), 0, 290);
		GameObject sg = score.gameObject;
		score.m_VFX = vfx;
		score.UI_Score = Label("UI_Score", sg);
		score.UI_HiScore = Put(Label("UI_HiScore", sg), 0, 50);
		score.UI_Multiplier = Put(Label("UI_Multiplier", sg), 200, 0);
		score.UI_Coins = Put(Label("UI_Coins", sg), -200, 0);
		// Pause and Hint aim at the board's object, not at the HUD.
		Put(Button("BTN_Pause", gh, jm, "PauseClicked", "Pause"), 380, 420);
		Put(Button("BTN_Hint", gh, jm, "ShowHint", "Hint"), 380, -420);
		// Bomb and Hammer hang straight under the HUD rather than under the game panel, at scale 0
		// and inactive.
		hud.BTN_Bomb = Put(Button("BTN_Bomb", hu, hu, "StartBombAnim", "Bomb", false), -380, -200, 0, 0);
		hud.BTN_Hammer = Put(Button("BTN_Hammer", hu, hu, "ActivateHammer", "x3", false), -380, -100, 0, 0);
		// These stay spent after a click until their script resets them.
		hud.BTN_Bomb.b_OneTimeUse = true;
		hud.BTN_Hammer.b_OneTimeUse = true;
		timer.BTN_Freeze.b_OneTimeUse = true;
		hud.MSG_Start = Message("MSG_Start", hu, "Start!", hu, "BeginGame");
		hud.MSG_TimeUp = Message("MSG_TimeUp", hu, "Time's up!", hu, "AfterTimeUp");
		// With no target and an empty name, this banner calls nothing when it ends.
		hud.MSG_NMM = Message("MSG_NMM", hu, "No more moves!", null, "");
		PWRMessageBH pm = hud.MSG_PWR = Clips(Add<PWRMessageBH>("MSG_PWR", hu, false));
		pm.m_HUD = hud;
		pm.UI_BG = Put(Sprite("UI_BG", pm.gameObject, "banner"), 650, 0);
		pm.UI_PWRSprite = Put(Sprite("UI_PWRSprite", pm.gameObject), 350, 0);
		pm.UI_PWRName = Put(Label("UI_PWRName", pm.gameObject), 350, 15);
		pm.UI_L2 = Put(Label("UI_L2", pm.gameObject, "activated!"), 350, -15);

		// Inactive, and shifted 1000 right inside the HUD, which is itself already off screen.
		PauseScreenBH pause = hud.m_Pause = Clips(Put(Add<PauseScreenBH>("Pause", hu, false), 1000, 0));
		GameObject pa = pause.gameObject;
		pause.m_JWLMgr = jwl;
		pause.m_HUD = hud;
		pause.UI_Fader = Sprite("UI_Fader", pa, "black");
		pause.UI_Fader.alpha = 0;
		pause.UI_Title = Put(Label("UI_Title", pa, "Paused"), 0, 100);
		pause.UI_Title.alpha = 0;
		// All three buttons start at the same spot, 500 below the pause screen's centre.
		pause.BTN_Continue = Put(Button("BTN_Continue", pa, pa, "ContinueClicked", "Continue"), 0, -500);
		pause.BTN_Continue.b_OneTimeUse = true;
		pause.BTN_Retry = Put(Button("BTN_Retry", pa, pa, "RetryClicked", "Retry"), 0, -500);
		pause.BTN_Title = Put(Button("BTN_Title", pa, pa, "TitleClicked", "Title"), 0, -500);

		GameOverBH over = hud.m_GameOver = Clips(Add<GameOverBH>("GameOver", hu, false));
		// Scale x 0 hides the ranking until it is opened.
		RankingBH rank = Put(Add<RankingBH>("Ranking", hu, false), 0, 0, 0, 1);
		GameObject ov = over.gameObject;
		over.m_Fader = fader;
		over.m_HUD = hud;
		over.m_MC = mc;
		over.m_FBCP = fb;
		over.m_MSG = msg;
		over.m_Score = score;
		over.m_Ranking = rank;
		over.t2d_UserDefault = Tex();
		over.UI_Panel = ov.AddComponent<UIPanel>();
		// Visible multiplies the alphas of every UIPanel above an object. With this panel at 0,
		// everything under GameOver counts as invisible until it fades in.
		over.UI_Panel.alpha = 0;
		over.UI_Fader = Sprite("UI_Fader", ov, "black");
		over.UI_GOtitle = Put(Label("UI_GOtitle", ov, "Game Over"), 0, 380);
		// The window starts at scale 0.
		over.go_Window = Put(Go("go_Window", ov).transform, 0, 0, 0, 0).gameObject;
		GameObject gw = over.go_Window;
		over.UI_UserPic = Put(Add<UITexture>("UI_UserPic", gw), -160, 220);
		over.UI_UserName = Put(Label("UI_UserName", gw), 0, 220);
		over.BTN_FB = Put(Button("BTN_FB", gw, ov, "FBClicked", "Connect"), 180, 220);
		over.go_FreeCoins = Put(Label("go_FreeCoins", gw, "+500 coins!", false), 180, 260).gameObject;
		over.go_Sync = Put(Label("go_Sync", gw, "Score posted", false), 0, 170).gameObject;
		over.mp_Coins = Fx("mp_Coins", gw);
		over.UI_SectionScore = Put(Sprite("UI_SectionScore", gw, "section"), 0, 100);
		over.UI_SectionHi = Put(Sprite("UI_SectionHi", gw, "section"), 0, 20);
		over.UI_SectionCoins = Put(Sprite("UI_SectionCoins", gw, "section"), 0, -60);
		// Each result group starts hidden at the y of its section frame: 100 for the score, 20 for
		// the high score and -60 for the coins.
		over.go_Score = Put(Go("go_Score", gw, false).transform, 0, 100).gameObject;
		over.go_Hi = Put(Go("go_Hi", gw, false).transform, 0, 20).gameObject;
		over.go_Coins = Put(Go("go_Coins", gw, false).transform, 0, -60).gameObject;
		over.TXT_Score = Label("TXT_Score", over.go_Score);
		over.TXT_HiScore = Label("TXT_HiScore", over.go_Hi);
		over.TXT_CoinsGot = Put(Label("TXT_CoinsGot", over.go_Coins), -100, 0);
		over.TXT_CoinsTotal = Put(Label("TXT_CoinsTotal", over.go_Coins), 100, 0);
		over.UI_Buttons = Put(Add<UIPanel>("UI_Buttons", ov), 0, -500);
		GameObject ob = over.UI_Buttons.gameObject;
		Put(Button("BTN_Ranking", ob, ov, "RankingClicked", "Ranking"), -160, 0);
		Put(Button("BTN_Retry", ob, ov, "RetryClicked", "Retry"), 0, 0);
		Put(Button("BTN_Title", ob, ov, "TitleClicked", "Title"), 160, 0);

		GameObject rk = rank.gameObject;
		rk.AddComponent<UIPanel>();
		rank.m_FBCP = fb;
		rank.m_Fader = fader;
		rank.m_MSG = msg;
		rank.m_GameOver = over;
		rank.t2dDefault = Tex();
		// The ranking gets twenty blank textures, one for each row the grid can hold.
		rank.t2dArray = new Texture2D[20];
		for (int i = 0; i < rank.t2dArray.Length; i++) rank.t2dArray[i] = Tex();
		rank.UI_FriendList = Add<UIPanel>("UI_FriendList", rk);
		// The list clips to 440 × 800 around its centre.
		rank.UI_FriendList.clipRange = new Vector4(0, 0, 440, 800);
		// Rows go 80 apart from y 150 down; at half size all twenty fit on screen, as if scrolled through.
		rank.GO_Grid = Put(Go("GO_Grid", rank.UI_FriendList.gameObject).transform, 0, 330, 0.5f, 0.5f).gameObject;
		rank.F_Prefab = FriendBox();
		rank.BTN_Connect = Put(Button("BTN_Connect", rk, rk, "ConnectClicked", "Connect"), -300, -420);
		// This hint is the Connect button's child and starts shown. The Share and Invite hints are
		// separate siblings and start hidden.
		rank.go_SBConnect = Put(Label("go_SBConnect", rank.BTN_Connect.gameObject, "Connect for 500 coins!"), 0, 50).gameObject;
		rank.BTN_Share = Put(Button("BTN_Share", rk, rk, "ShareClicked", "Share"), -100, -420);
		rank.go_SBShare = Put(Label("go_SBShare", rk, "Share for 100 coins!", false), -100, -370).gameObject;
		// The shared notice takes the Share button's place and starts hidden.
		rank.UI_ScoreShared = Put(Add<UIPanel>("UI_ScoreShared", rk, false), -100, -420);
		Label("UI_Label", rank.UI_ScoreShared.gameObject, "Score shared!");
		rank.BTN_Invite = Put(Button("BTN_Invite", rk, rk, "InviteClicked", "Invite"), 100, -420);
		rank.go_SBInvite = Put(Label("go_SBInvite", rk, "Invite for 100 coins!", false), 100, -370).gameObject;
		Put(Button("BTN_Logout", rk, rk, "Logout", "Logout"), 300, -420);
		Put(Button("BTN_Close", rk, rk, "CloseClicked", "Close"), 380, 420);

		// Title: the Start button and the logo come in from off screen.
		GameObject ti = title.gameObject;
		title.cam_World = cam;
		title.m_MC = mc;
		title.m_HUD = hud;
		title.m_Fader = fader;
		title.m_Ad = ad;
		title.m_GJ = gj;
		title.m_Opt = opt;
		title.m_Ranking = rank;
		title.m_FBCP = fb;
		title.m_Shop = shop;
		title.m_Profile = profile;
		// The logo starts at y 700 and Start at y -500, both past the ±480 edge.
		title.UI_Logo = Put(Sprite("UI_Logo", ti, "logo"), 0, 700);
		title.ps_TitleGlow = Put(Add<ParticleSystem>("ps_TitleGlow", ti), 0, 200);
		title.UI_Whirl = Put(Sprite("UI_Whirl", ti, "whirl", false), 0, -120);
		title.BTN_Start = Put(Button("BTN_Start", ti, ti, "PlayClicked", "Play"), 0, -500);
		Put(Button("BTN_Options", ti, ti, "ShowOptions", "Options"), -380, -420);
	}

	// A coin pack in the store's window or in the not-enough-coins window; ExtrasShopBH fills it.
	static ExtraItemBH ExtraItem(int i, GameObject parent, GameObject shop)
	{
		// The items stand at x -150, 0 and 150.
		ExtraItemBH item = Put(Add<ExtraItemBH>("Item" + (i + 1), parent), -150 + 150 * i, 0);
		GameObject go = item.gameObject;
		item.UI_Icon = Sprite("UI_Icon", go);
		item.TXT_Label = Put(Label("TXT_Label", go), 0, 60);
		// Item i+1's Buy button aims at TryBuy1, TryBuy2 or TryBuy3 on the store.
		item.BTN_Buy = Put(Button("BTN_Buy", go, shop, "TryBuy" + (i + 1)), 0, -70);
		item.UI_Bought = Sprite("UI_Bought", go, "bought", false);
		return item;
	}

	// A banner that grows in, fades out and then calls target.fn.
	static MessageBH Message(string name, GameObject hud, string text, GameObject target, string fn)
	{
		// Built inactive with a y scale of 0.
		MessageBH m = Put(Add<MessageBH>(name, hud, false), 0, 0, 1, 0);
		m.UI_Panel = m.gameObject.AddComponent<UIPanel>();
		m.UI_Label = Label("UI_Label", m.gameObject, text);
		m.go_target = target;
		m.functionName = fn;
		return m;
	}

	// The jewel prefab; its collider is a little under the 45 between cells so a point finds one jewel.
	static GameObject Jewel()
	{
		JewelBH j = Clips(Add<JewelBH>("Jewel"));
		GameObject go = j.gameObject;
		// A 44 box around each cell centre, with cells 45 apart, leaves 23 between a cell's centre
		// and the next jewel's edge. Session.Jewel's point test therefore meets only one jewel.
		Box(go, 44, 44);
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		// The body is kinematic and has no gravity, so physics never moves the jewel; only its
		// transform does.
		body.isKinematic = true;
		j.tw_Alpha = go.AddComponent<TweenAlpha>();
		// The fade tween stays idle until a script enables it.
		j.tw_Alpha.enabled = false;
		j.UI_Main = Sprite("UI_Main", go, "jewel0");
		// The power-up sprite and the text label start hidden.
		j.UI_PWR = Sprite("UI_PWR", go, "", false);
		j.UI_Label = Label("UI_Label", go, "", false);
		return Engine.Asset(go);
	}

	// The ranking's row prefab.
	static FriendBoxBH FriendBox()
	{
		FriendBoxBH box = Add<FriendBoxBH>("FriendBox");
		GameObject go = box.gameObject;
		box.UI_BG = Sprite("UI_BG", go, "friendbox");
		// The row reads from left to right: rank at -180, picture at -110, name at 0, score at 140
		// and the Facebook mark at 190.
		box.UI_RankPNL = Put(Sprite("UI_RankPNL", go, "rankpanel"), -180, 0);
		box.UI_RankNum = Put(Label("UI_RankNum", go), -180, 0);
		box.UI_Frame = Put(Sprite("UI_Frame", go, "picframe"), -110, 0);
		box.UI_Pic = Put(Add<UITexture>("UI_Pic", go), -110, 0);
		box.UI_Name = Label("UI_Name", go);
		box.UI_Score = Put(Label("UI_Score", go), 140, 0);
		// The Facebook mark starts hidden.
		box.go_FB = Put(Sprite("go_FB", go, "fb", false), 190, 0).gameObject;
		Engine.Asset(go);
		return box;
	}
}
