/*
 * Runs a match-three board in a Unity scene. It builds an 8x8 grid of jewels from a layout,
 * handles player swaps, finds lines and power-up combinations, scores cleared groups and refills
 * columns until the timer ends. Control moves through phases tracked by flags: a swap (MoveJewel,
 * then CheckMovedJewels and CheckForMatches), a match phase where Match objects animate and are
 * scored in Update, and a column phase where Column objects drop jewels and rescan for cascades.
 * Every lookup shares l_Jewels, indexed by jewel id, and finds neighbours by probing world points
 * one f_diff apart against collider bounds. When no move remains, the board fades out and is
 * rebuilt, carrying its power-ups and coins across.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Expects VFX, LevelReader, JWLScanner and UIPanel components on the same GameObject. iTween
/// reaches the callbacks here by their string names (OnFadingPanel, CheckMovedJewels, OnColored and
/// the others), so those methods must keep their names.
/// </summary>
public class JWLManager : MonoBehaviour {

    /// <summary>
    /// When true, a swap that forms no line stays in place and the swapped jewels' column refs are
    /// exchanged anyway; SetFreeMode also drives a looping frame tint and label pulse.
    /// </summary>
    public bool b_FreeMode;

    /// <summary>
    /// Tint cycle for the free-mode frame; OnColored wraps i_ColorCnt after index 6, so the array
    /// needs at least seven entries.
    /// </summary>
    private Color[] a_Colors;
    private int i_ColorCnt;

    public VFX m_VFX;

    private LevelReader m_Reader;
    private JWLScanner m_JWLScan;
    public HUDManager m_HUD;
    public TimerBH m_Timer;
    public ScoreManagerBH m_ScoreMGR;

    public GameObject go_TopMask;
    public GameObject go_Mask;
    public Camera JWLCamera;
    public UISprite UI_BGFrame;
    public UILabel UI_FreeMode;

    /// <summary>
    /// Board size in cells; CreateLevel sets both to 8.
    /// </summary>
    private int lvlwidth;
    private int lvlheight;
    private UISprite pr;
    private UISprite ch;

    public GameObject go_Panel;
    public GameObject go_Jewel;
    public GameObject go_MatchHolder;
    public GameObject go_RainbowBlast;

    private GameObject go_NewJewel;
    private GameObject goj;

    /// <summary>
    /// Board cells indexed by jewel id, row-major with row 0 at the top. Slots become null after
    /// DestroyJewel and are refilled through getAvailableSlot and AddNewJewel, so most loops skip
    /// null entries.
    /// </summary>
    private List<JewelBH> l_Jewels;
    /// <summary>
    /// One Column per board x index; jewels point into it through their column ref.
    /// </summary>
    private List<Column> list_Columns;
    /// <summary>
    /// Live Match objects. A finished match leaves a null slot that AddMatch reuses, and each match
    /// is told its slot index.
    /// </summary>
    private List<Match> list_Matches;

    /// <summary>
    /// Set before a rebuild so CreateLevel re-scatters the power-ups in list_ShufflePWRs, the
    /// on-screen multiplier pickup and i_ResetedCoins onto the new board.
    /// </summary>
    private bool b_shuffling;
    private List<JewelPowerUp> list_ShufflePWRs;

    /// <summary>
    /// World-space distance between neighbouring jewel centres, measured from J_0 and J_1; every
    /// neighbour probe steps by it.
    /// </summary>
    private float f_diff;
    //used when swapping
    private JewelBH J1;
    private JewelBH J2;
    /// <summary>
    /// Counts finished swap tweens; the swap is resolved when both jewels have reported in.
    /// </summary>
    private int i_MovedCnt;
    /// <summary>
    /// Master switch for Update; false while paused, during a fade, during a rainbow blast and
    /// after time-up.
    /// </summary>
    private bool b_GameOn;

    /// <summary>
    /// CanJewelBeTouched refuses input while any of these is set, and Update only checks time-up or
    /// hints when all three are clear.
    /// </summary>
    private bool b_swapping;
    private bool b_MatchInAction;
    private bool b_ColumnsInAction;

    /// <summary>
    /// Per-frame tallies rebuilt in Update to decide when every match is ready, every match is
    /// gone, or every active column has landed.
    /// </summary>
    protected int i_readyMatches;
    protected int i_emptyMatches;
    protected int i_emptyCols;

    //Multiplier controls:
    private bool b_MultiplierOnScreen;
    /// <summary>
    /// Counts jewels left holding a power-up after a non-scan AddAdjacentJewels; at 3, the next
    /// column set up in Update is handed a multiplier of i_Multiplier+1.
    /// </summary>
    private int i_BigMatchCounter=0;
    /// <summary>
    /// i_ClearedJewels adds up scored jewels; once it reaches i_Jewels4Coin (20 to 34, rerolled
    /// each time) one refilled column gets a coin and the count restarts.
    /// </summary>
    private int i_ClearedJewels;
    private int i_Jewels4Coin;

    //Coin Amount when resetting:
    private int i_ResetedCoins;

    //Jewels faded controls:
    private bool b_ResettingJewels;
    /// <summary>
    /// Count of non-mask jewels and of finished fades, compared in OnJewelFaded to detect when
    /// every jewel has faded.
    /// </summary>
    private int i_TotalJewels;
    private int i_FadedJewels;

    private Vector3 v3_FirstJwlPos;

    /// <summary>
    /// True from Reset until ProceedGame; the first finished fade hands control to the HUD instead
    /// of starting play.
    /// </summary>
    private bool b_FirstTime;

    /// <summary>
    /// Target alpha for the free-mode label pulse; OnFMDone flips it between 0.2 and 1.
    /// </summary>
    private float f_nextAlpha=1;
    private float f_StartX=-150;
    private float f_StartY=150;
    /// <summary>
    /// Score multiplier, starting at 1; AddAdjacentJewels stops feeding the multiplier counter once
    /// it reaches 5.
    /// </summary>
    private int i_Multiplier=1;

    /// <summary>
    /// Index into l_Jewels of a jewel with a possible move, or -1, meaning none is known and Update
    /// must search again.
    /// </summary>
    private int i_hintFound=-1;
    /// <summary>
    /// f_AnimEl and f_AnimG are set by ResetAnimTimer; f_AnimG gets a whole number from 0 to 4.
    /// </summary>
    private float f_AnimEl;

    private float f_AnimG;

    public GameObject go_SFX;
    public AudioClip
    a_MoveJWL, a_MoveWrong, a_Match, a_Match2, a_Mult, a_CreatePWR, a_CreateColor,
    a_Bomb, a_Line, a_ColorMash, a_CMJewel, a_MacroBomb, a_BombLine, a_ColorMix, a_Shuriken,
    a_RBlast, a_ThunderImpact, a_FreeModeON, a_CoinGet;

    public ParticleSystem ps_RVortex;
    public BalloonBH RB_Balloon;

    /// <summary>
    /// Set from outside through SetHammerMode; cleared once a hammered jewel fires.
    /// </summary>
    private bool b_HammerMode;

    /// <summary>
    /// Fetches sibling components and allocates the lists before other methods use them; the public
    /// m_VFX field is overwritten with the component found here.
    /// </summary>
    private void Awake () {
        m_VFX           = GetComponent<VFX>();
        m_Reader= GetComponent<LevelReader>();
        m_JWLScan= GetComponent<JWLScanner>();

        list_Matches    = new List<Match>();
        list_Columns    = new List<Column>();
        list_ShufflePWRs= new List<JewelPowerUp>();
        l_Jewels        = new List<JewelBH>();

        a_Colors=Statics.GetHeartColors();
    }

    /// <summary>
    /// Returns the manager to a pre-level state: multiplier 1, a new coin threshold, timer and
    /// score reset, every jewel GameObject destroyed, phase flags cleared and free mode off.
    /// CreateLevel only builds when l_Jewels is empty, so the Clear below is what lets the next
    /// CreateLevel run.
    /// </summary>
    public void Reset(){
        i_Multiplier=1;
        i_ClearedJewels=0;
        SetNewJewels4Coin();

        m_Timer.Reset();
        m_ScoreMGR.Setup();
        b_FirstTime=true;

        for(int i=0;i<l_Jewels.Count;i++){
            if(l_Jewels[i]){
                Destroy(l_Jewels[i].gameObject);
            }
        }
        b_MatchInAction=false;
        b_ColumnsInAction=false;
        b_shuffling=false;
        b_swapping=false;
        b_ResettingJewels=false;

        l_Jewels.Clear();
        list_Matches.Clear();
        list_Columns.Clear();
        list_ShufflePWRs.Clear();

        b_HammerMode=false;
        SetFreeMode(false);

        // Parks the top mask at y=500; CreateLevel later moves it to the layout's mask height.
        Vector3 pos=go_TopMask.transform.localPosition;
        pos.y=500;
        go_TopMask.transform.localPosition=pos;
    }

    /// <summary>
    /// Builds the board only when l_Jewels is empty; otherwise it just drops pending shuffle
    /// power-ups. It lays jewels out row by row, builds one Column per x, re-places carried items
    /// when shuffling, passes the board to the scanner, then fades the panel in and picks the first
    /// hint.
    /// </summary>
    public void CreateLevel() {

        if(l_Jewels.Count==0) {
            // Panel starts invisible; the fade tween below raises it to 1.
            GetComponent<UIPanel>().alpha=0;
            lvlwidth=8;
            lvlheight=8;


            // One layout value per cell in row-major order, where 2 marks a masked cell; the list
            // must hold at least width*height entries.
            List<int> nums=m_Reader.getLayoutNums();

            float x=0;
            float y=0;
            float startx=0;
            float starty=0;

            i_TotalJewels=0;
            i_FadedJewels=0;
            b_ResettingJewels=false;

            Vector3 posmask=go_TopMask.transform.localPosition;
            posmask.y=m_Reader.getMaskY();
            go_TopMask.transform.localPosition=posmask;

            // Horizontal origin that centres the grid. Even widths use fixed offsets (8 gives
            // -155); odd widths step back half the width in jewel spacings, e.g. width 7 gives -3
            // * f_JWLDiff.
            if(lvlwidth%2==0){
                switch(lvlwidth){
                    case 4:startx=-65;break;
                    case 6:startx=-110;break;
                    case 8:startx=-155;break;
                }
            } else {
                startx=-Statics.f_JWLDiff * Mathf.Round( lvlwidth/2f-0.5f);
            }
            // Same centring vertically; rows run downward from starty, so it is positive (8 rows
            // start at 155).
            if(lvlheight%2==0){
                switch(lvlheight){
                    case 4:starty=65;break;
                    case 6:starty=110;break;
                    case 8:starty=155;break;
                }
            } else {
                starty=0 + Statics.f_JWLDiff * Mathf.Round(lvlheight/2f-0.5f);
            }

            x=startx;
            y=starty;
            int cnt=0;


            // Row-major fill: cnt = vert * lvlwidth + hor, so J_9 on an 8-wide board sits in row
            // 1, column 1.
            for (int vert=0; vert<lvlheight; vert++) {
                for(int hor=0; hor<lvlwidth; hor++) {
                    go_NewJewel         = NGUITools.AddChild(gameObject,go_Panel);
                    go_NewJewel.transform.localPosition= new Vector3(x,y,-2);
                    go_NewJewel.name    = "J_"+cnt;

                    l_Jewels.Add(go_NewJewel.GetComponent<JewelBH> ());

                    Vector3 po          = go_NewJewel.transform.localPosition;
                    // Random type 0 to 6; Random.Range with ints excludes the upper bound.
                    int t=UnityEngine.Random.Range(0,7);

                    // Masked cells still get a JewelBH, so ids stay aligned with layout indices.
                    // They also get a mask sprite in front (z -10) and are left out of
                    // i_TotalJewels.
                    bool b_IsMask       = nums[cnt]==2;
                    l_Jewels[cnt].SetColumnRef(hor);

                    if(b_IsMask){
                        GameObject msk  = NGUITools.AddChild(gameObject,go_Mask);
                        po.z = -10;
                        msk.transform.localPosition=po;
                        msk.transform.localScale=go_Mask.transform.localScale;
                        msk.transform.localRotation=go_Mask.transform.localRotation;
                    }else{
                        if(!b_ResettingJewels){
                            i_TotalJewels++;
                        }
                    }

                    l_Jewels[cnt].Setup(this,cnt,t,b_IsMask);
                    cnt++;
                    x+=Statics.f_JWLDiff;
                }
                x=startx;
                y-=Statics.f_JWLDiff;
            }

            // Measured in world space after placement, so neighbour probes line up with collider
            // bounds at any panel scale; this needs at least two jewels. Shared through
            // Statics.f_diff.
            f_diff=l_Jewels[1].transform.position.x-l_Jewels[0].transform.position.x;
            Statics.f_diff=f_diff;

            list_Columns.Clear();
            // Each column spawns one spacing above its top jewel (world and local copies). As
            // bottom it records the lowest available jewel found stepping down from the top row;
            // if none is found, the bottom is not set here.
            for(int w=0;w<lvlwidth;w++){
                Vector3 ps_bot  = l_Jewels[w].transform.position;
                ps_bot.y        = ps_bot.y + Statics.f_JWLDiff;

                Vector3 posLocal  = l_Jewels[w].transform.localPosition;
                posLocal.y     = posLocal.y + Statics.f_JWLDiff;

                list_Columns.Add(new Column(w,ps_bot,posLocal,this));

                ps_bot          = l_Jewels[w].transform.position;
                bool bb         = false;
                // Steps lvlheight times from the top jewel. Misses keep stepping; hits snap to the
                // found jewel's exact position.
                for(int h=0;h<lvlheight;h++){

                    bb          = false;
                    ps_bot.y    = ps_bot.y - f_diff;

                    JewelBH newj= GetJwlInPos(ps_bot);
                    if(newj!=null && newj.IsAvailable()){
                        ps_bot  = newj.transform.position;
                        bb      = true;
                    }

                    if(bb){
                        list_Columns[w].setBottomPos(ps_bot);
                    }

                }
            }

            // Rebuild after a fade-out: restores what the old board held.
            if(b_shuffling){
                b_shuffling=false;

                int randomID=0;

                // A multiplier pickup that was on screen is put on a random jewel, keeping the
                // value i_Multiplier+1.
                if(b_MultiplierOnScreen){
                    randomID=UnityEngine.Random.Range(0,l_Jewels.Count);
                    l_Jewels[randomID].setHeldMult(i_Multiplier+1);
                }

                if(list_ShufflePWRs.Count>0){
                    // Each carried power-up goes to a random jewel that has neither a power-up nor
                    // a coin; on a collision, i is decremented so the same power-up is retried at
                    // another random index.
                    for(int i=0;i<list_ShufflePWRs.Count;i++){
                        randomID=UnityEngine.Random.Range(0,l_Jewels.Count);

                        if(!l_Jewels[randomID].isPowerUpReady() && !l_Jewels[randomID].hasCoin()){
                            l_Jewels[randomID].setPowerUp(list_ShufflePWRs[i]);
                            l_Jewels[randomID].Poof();
                        }else{
                            i--;
                        }
                    }
                    list_ShufflePWRs.Clear();
                }

                // Coins counted in OnPanelFadedTo0 are re-placed with the same retry rule as
                // power-ups.
                if(i_ResetedCoins>0){
                    Debug.Log ("Reseting "+i_ResetedCoins+" coins");
                    for(int i=0;i<i_ResetedCoins;i++){
                        randomID=UnityEngine.Random.Range(0,l_Jewels.Count);
                        if(!l_Jewels[randomID].isPowerUpReady() && !l_Jewels[randomID].hasCoin()){
                            l_Jewels[randomID].SetCoin();
                        }else{
                            i--;
                        }
                    }
                }
            }
            // Runs after all power-ups and coins are placed, before the fade-in and the hint
            // search.
            m_JWLScan.FixLayout(l_Jewels);

            if(!b_ResettingJewels){
                // Fades the panel from 0 to 1 over one second through OnFadingPanel;
                // OnPanelFadedTo1 then starts play or hands control to the HUD.
                iTween.ValueTo(gameObject,iTween.Hash("from",0f,"to",1f,"time",1f,"onupdate","OnFadingPanel", "oncomplete", "OnPanelFadedTo1"));
            }

            v3_FirstJwlPos=l_Jewels[0].transform.position;

            // First hint index into l_Jewels, or -1 if the scanner found none; Update searches
            // again while it is -1.
            i_hintFound = m_JWLScan.GetNewHint(l_Jewels);

        } else {
            // A board already exists, so nothing is built and pending shuffle power-ups are
            // discarded.
            list_ShufflePWRs.Clear();
            Debug.Log("FadeOutJewels?");
        }
    }

    /// <summary>
    /// Called once per finished jewel fade. When the count equals i_TotalJewels, it either tears
    /// the board down and rebuilds it with shuffling (resetting mode, saving power-ups first) or
    /// continues as OnPanelFadedTo1 does. Counts past the total trigger nothing.
    /// </summary>
    public void OnJewelFaded(){
        i_FadedJewels++;
        if(b_ResettingJewels){
            if(i_FadedJewels==i_TotalJewels){
                for(int i=0;i<l_Jewels.Count;i++){
                    if(l_Jewels[i]){
                        if(l_Jewels[i].isPowerUpReady()){
                            // Power-ups are saved before Destroy so CreateLevel can re-place them.
                            list_ShufflePWRs.Add(l_Jewels[i].getPowerUp());
                        }
                        Destroy(l_Jewels[i].gameObject);
                    }
                }
                l_Jewels.Clear();
                b_shuffling=true;

                CreateLevel();
            }
        }else{
            if(i_FadedJewels==i_TotalJewels){
                if(b_FirstTime){
                    m_HUD.AfterLevelCreation();
                }else{
                    ProceedGame();
                }
            }
        }
    }

    /// <summary>
    /// iTween onupdate target for panel fades in both directions.
    /// </summary>
    void OnFadingPanel(float f){
        GetComponent<UIPanel>().alpha=f;
    }

    /// <summary>
    /// End of the fade-in: the first build after Reset defers to the HUD, while later rebuilds
    /// resume play directly.
    /// </summary>
    void OnPanelFadedTo1(){
        if(b_FirstTime){
            m_HUD.AfterLevelCreation();
        }else{
            ProceedGame();
        }
    }

    /// <summary>
    /// End of the fade-out started by DoNMM. It counts coins and saves power-ups from the old
    /// jewels, destroys them all, then rebuilds with shuffling so CreateLevel re-places them.
    /// i_ResetedCoins is zeroed first so counts do not pile up across rebuilds.
    /// </summary>
    void OnPanelFadedTo0(){
        i_ResetedCoins=0;
        for(int i=0;i<l_Jewels.Count;i++){
            if(l_Jewels[i]){
                if(l_Jewels[i].isPowerUpReady()){
                    list_ShufflePWRs.Add(l_Jewels[i].getPowerUp());
                }
                if(l_Jewels[i].hasCoin()){
                    i_ResetedCoins++;
                }
                Destroy(l_Jewels[i].gameObject);
            }
        }
        l_Jewels.Clear();
        b_shuffling=true;

        CreateLevel();
    }

    /// <summary>
    /// Starts play: Update begins processing, the timer runs, and later fade completions skip the
    /// HUD.
    /// </summary>
    public void ProceedGame(){
        b_GameOn=true;
        m_Timer.setActive(true);
        b_FirstTime=false;
    }

    /// <summary>
    /// Per-frame state machine. In the match phase it waits until every match is ready, scores
    /// them, arms the columns they emptied, and switches to the column phase once every match
    /// reports done. In the column phase it ticks waiting columns; when all active ones have
    /// landed, it rescans their jewels for cascades, which may start a new match phase. With both
    /// phases and any swap idle, it checks for time-up, then keeps a hint available.
    /// </summary>
    private void Update () {
        if(b_GameOn) {
            if(b_MatchInAction) {
                // Taken before the loop nulls finished matches, so the ready and empty tallies are
                // compared with the count from the start of this frame.
                int numMatches  = Statics.GetNumMatches(list_Matches);
                i_emptyMatches  = 0;
                i_readyMatches  = 0;

                for(int i=0; i<list_Matches.Count;i++) {
                    // A match counts as ready only once its animation has stopped; a finished one
                    // is destroyed and its slot freed for AddMatch.
                    if(list_Matches[i]!=null) {
                        if(list_Matches[i].isReady()) {
                            if(!list_Matches[i].isAnimating()){
                                i_readyMatches++;
                            }
                        } else if(list_Matches[i].isDone()) {
                            Destroy(list_Matches[i].gameObject);
                            list_Matches[i]=null;
                            i_emptyMatches++;
                        }
                    }
                }

                // Every match is ready, so they are scored together and the drop starts.
                if(i_readyMatches==numMatches) {
                    for(int i=0; i<list_Matches.Count;i++) {
                        if(list_Matches[i]!=null) {
                            i_ClearedJewels += list_Matches[i].getJewelCount();
                            list_Matches[i].Animate();

                            // A match holding a multiplier pickup raises i_Multiplier before this
                            // match is scored.
                            int mult=list_Matches[i].getHeldMult();

                            if(mult>1){
                                SetMultiplier(mult);
                            }

                            int bonus=list_Matches[i].getMaxFallComboNum();

                            // Points = 100 * multiplier * jewels * fall combo; e.g. 4 jewels at
                            // multiplier 2 in the first fall (combo 1) give 800. The columns then
                            // get combo + 1, so a cascade from them scores higher.
                            int points = 100*i_Multiplier*list_Matches[i].getJewelCount()*bonus;
                            m_ScoreMGR.AddPoints(points);
                            m_VFX.ShowScorePoint(points,list_Matches[i].getJewelTrigger(),gameObject);
                            bonus++;
                            ArrangeColumnsFrom(list_Matches[i].getTotalJewels(),bonus);
                        }
                    }

                    List<JewelBH> coinCheck     = new List<JewelBH>();
                    Vector3 botPos;
                    JewelBH jw;
                    bool coinSet=false;

                    // Each column emptied by the matches is set up to refill. The coin and the
                    // multiplier pickup each go to at most one column per pass: the first active
                    // column reached once its condition holds.
                    for(int c=0; c<list_Columns.Count;c++) {
                        if(list_Columns[c].isActive()){
                           if(i_ClearedJewels>=i_Jewels4Coin){
                                i_ClearedJewels=0;
                                SetNewJewels4Coin();
                                coinSet=true;
                            }

                            coinCheck.Clear();
                            // Collects the jewels from the column's bottom position upward, one
                            // jewel distance at a time, stopping at the first gap or unavailable
                            // jewel.
                            botPos=list_Columns[c].getBottomPos();
                            jw    =GetJwlInPos(botPos);
                            if(jw){
                                coinCheck.Add(jw);
                            }

                            GetJwlsFromPoint(jw,
                                             new Vector2(0,Statics.getJewelDistance()),
                                             coinCheck
                                            );

                            // Longest poof delay among those jewels, or 0 if there are none,
                            // passed to the column as its start delay.
                            float jwlDelay=GetDelayFromList(coinCheck);

                            int mult=1;

                            // Three power-up jewels since the last pickup earn one. It is only
                            // handed out when none is already on screen, and the counter resets
                            // either way.
                            if(i_BigMatchCounter>=3){
                                i_BigMatchCounter=0;
                                if(!b_MultiplierOnScreen){
                                    b_MultiplierOnScreen=true;
                                    mult=i_Multiplier+1;
                                }
                            }

                            list_Columns[c].SetCoin(coinSet);
                            coinSet=false;

                            list_Columns[c].setup(coinCheck,mult,jwlDelay);
                        }
                    }
                }

                // Every match counted at the start of the frame is gone, so the column phase takes
                // over.
                if(i_emptyMatches==numMatches) {
                    b_MatchInAction=false;
                    b_ColumnsInAction=true;
                }
            }

            if(b_ColumnsInAction) {
                i_emptyCols     = 0;
                // Active columns are counted at frame start, while landed columns are only counted
                // among ready ones.
                int numCols     = getNumActiveColumns(list_Columns);

                for(int i=0; i<list_Columns.Count;i++) {
                    if(list_Columns[i].isReady()) {
                        if(list_Columns[i].isWaiting()){
                            list_Columns[i].update(Time.deltaTime);
                        }else if(list_Columns[i].isDoneFalling()) {
                            i_emptyCols++;
                        }
                    }
                }

                // All active columns have landed: their jewels are rescanned, which may call
                // AddMatch and restart the match phase, and each column is reset.
                if(i_emptyCols==numCols) {

                    int hMult=1;

                    b_ColumnsInAction=false;
                    for(int i=0; i<list_Columns.Count;i++) {
                        if(list_Columns[i].isActive()) {
                            checkMatchesWithList(list_Columns[i].getJewelList());

                            if(list_Columns[i].getHeldMult()>hMult){
                                 hMult=list_Columns[i].getHeldMult();
                            }

                            list_Columns[i].reset(true);
                        }
                    }
                }
            }

            // Idle checks only run when no swap, match or fall is in progress, so time-up never
            // cuts a cascade short.
            if(!b_MatchInAction && !b_ColumnsInAction && !b_swapping) {
                if(m_Timer.isFinished()){
                    b_GameOn=false;

                    // Stores the current and best score through PPrefs under these keys before the
                    // time-up screen.
                    PPrefs.SetInt("MainSound", m_ScoreMGR.GetScore());
                    PPrefs.SetInt("HighSound", m_ScoreMGR.GetHiScore());

                    m_HUD.ShowTimeUp();
                    BombAllJewels(false);
                }else{
                    // With no known hint, a new search runs; if it fails, no move is left and the
                    // board is faded out and reshuffled.
                    if(i_hintFound==-1){
                        ResetAnimTimer();

                        i_hintFound=m_JWLScan.GetNewHint(l_Jewels);

                        if(i_hintFound==-1){
                            DoNMM();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Freezes play when no move remains: stops the timer and Update, tells the HUD, and fades the
    /// panel out over one second. OnPanelFadedTo0 then rebuilds the board.
    /// </summary>
    private void DoNMM(){
        m_Timer.setActive(false);
        m_HUD.ShowNMM();
        b_GameOn=false;
        iTween.ValueTo(gameObject,iTween.Hash("from",1f,"to",0f,"time",1f,"onupdate","OnFadingPanel", "oncomplete", "OnPanelFadedTo0"));
    }

    /// <summary>
    /// Ends a rainbow blast: hides the balloon and vortex, then empties the jewel list and the
    /// shuffle power-ups so CreateLevel's empty-list check passes and a fresh board is built.
    /// </summary>
    public void ResetFromRB(){
        RB_Balloon.gameObject.SetActive(false);
        ps_RVortex.gameObject.SetActive(false);

        l_Jewels.Clear();
        list_ShufflePWRs.Clear();
        CreateLevel();
    }

    /// <summary>
    /// Linear scan for the first non-null, available jewel whose collider bounds contain the world
    /// point; returns null for empty cells and off-board probes. Every neighbour lookup in this
    /// class goes through it, so its cost grows with board size.
    /// </summary>
    private JewelBH GetJwlInPos(Vector3 pos) {
        JewelBH jwl=null;
        for (int i=0; i<l_Jewels.Count; i++) {
            if(l_Jewels[i] && l_Jewels[i].IsAvailable()){

                if(l_Jewels[i].collider.bounds.Contains(pos)) {
                    jwl=l_Jewels[i];
                }
                if(jwl){break;}
            }
        }
        return jwl;
    }

    /// <summary>
    /// First null slot in l_Jewels, or Count to append; pairs with AddNewJewel, which treats Count
    /// as an append.
    /// </summary>
    public int getAvailableSlot() {
        int ret=l_Jewels.Count;
        for (int i=0; i<l_Jewels.Count; i++) {
            if(l_Jewels[i]==null) {
                return i;
            }
        }
        return ret;
    }

    /// <summary>
    /// Largest poof delay in the list; 0 for an empty list.
    /// </summary>
    private float GetDelayFromList(List<JewelBH> _list) {
        float ret=0;
        for(int i=0; i<_list.Count; i++) {
            if(_list[i].GetPoofDelay()>ret) {
                ret=_list[i].GetPoofDelay();
            }
        }
        return ret;
    }

    public bool IsHammerMode() {
        return b_HammerMode;
    }

    /// <summary>
    /// Applies a collected multiplier. The pickup is no longer on screen, so AddAdjacentJewels can
    /// start counting toward the next one.
    /// </summary>
    public void SetMultiplier(int _i){
        i_Multiplier=_i;
        b_MultiplierOnScreen=false;
        m_ScoreMGR.SetMultiplier(i_Multiplier);
    }

    private void SetNewJewels4Coin() {
        // Int Range excludes the top value, so a coin takes 20 to 34 cleared jewels.
        i_Jewels4Coin = UnityEngine.Random.Range(20,35);
    }

    /// <summary>
    /// Awards 100 coins with an effect and a sound; this sound does not check the SoundState
    /// setting that SetJewelSFX reads.
    /// </summary>
    public void AddCoin(JewelBH _jwl){
        m_VFX.ShowCoinAddFX(_jwl);
        m_ScoreMGR.AddCoins(100);
        GameObject fx   = Instantiate(go_SFX) as GameObject;
        SingleSound sfx = fx.GetComponent<SingleSound>();
        sfx.Setup(a_CoinGet,1);
        sfx.Play(0);
    }

    public void SetHammerMode(bool _b){
        b_HammerMode=_b;
    }

    /// <summary>
    /// Resets the frame tint and label alpha and shows or hides the label. When enabling, it starts
    /// two tween chains after 0.35 s: a frame colour cycle and a label pulse. Each chain re-arms
    /// itself in its completion callback and stops once b_FreeMode is false.
    /// </summary>
    public void SetFreeMode(bool _b){
        UI_BGFrame.color=Color.white;
        UI_FreeMode.alpha=0.2f;
        UI_FreeMode.gameObject.SetActive(_b);
        b_FreeMode=_b;
        if(_b){
            Statics.PlaySound(UI_BGFrame.gameObject,iTween.Hash("audioclip",a_FreeModeON));
            iTween.ValueTo(gameObject,iTween.Hash("from",UI_BGFrame.color,"to",a_Colors[i_ColorCnt],"delay",0.35f,"time",0.25f,"onupdate","OnColor", "oncomplete", "OnColored","oncompletetarget",gameObject));
            iTween.ValueTo(gameObject,iTween.Hash("from",0.2f,"to",f_nextAlpha,"delay",0.35f,"time",0.5f,"onupdate","OnFMAlpha", "oncomplete", "OnFMDone","oncompletetarget",gameObject));
        }
    }

    private void OnColor(Color _c){
        if(b_FreeMode){
            UI_BGFrame.color=_c;
        }
    }

    /// <summary>
    /// Advances to the next tint, wrapping after index 6, and starts the next 0.25 s tween from the
    /// current colour.
    /// </summary>
    private void OnColored(){
        if(b_FreeMode){
            i_ColorCnt++;
            if(i_ColorCnt==7){
                i_ColorCnt=0;
            }
            iTween.ValueTo(gameObject,iTween.Hash("from",UI_BGFrame.color,"to",a_Colors[i_ColorCnt],"delay",0.1f,"time",0.25f,"onupdate","OnColor", "oncomplete", "OnColored","oncompletetarget",gameObject));
        }
    }

    private void OnFMAlpha(float _f){
        if(b_FreeMode){
            UI_FreeMode.alpha=_f;
        }
    }

    /// <summary>
    /// Toggles the pulse target: 1 after reaching 0.2, and 0.2 after reaching 1. The exact float
    /// comparison works because only these two literals are ever assigned.
    /// </summary>
    private void OnFMDone(){
        if(b_FreeMode){
            f_nextAlpha=(f_nextAlpha==0.2f)?1:0.2f;
            iTween.ValueTo(gameObject,iTween.Hash("from",UI_FreeMode.alpha,"to",f_nextAlpha,"delay",0.1f,"time",0.5f,"onupdate","OnFMAlpha", "oncomplete", "OnFMDone","oncompletetarget",gameObject));
        }
    }

    /// <summary>
    /// Spawns a jewel in the first free id slot, or at the end, so ids stay unique among live
    /// jewels; the jewel takes that id as its name suffix and index.
    /// </summary>
    public JewelBH CreateJewel(int _type,bool _falling=false) {
        int n               = getAvailableSlot();
        go_NewJewel         = NGUITools.AddChild(gameObject,go_Panel);
        go_NewJewel.name    = "J_"+n;

        JewelBH jwl         = go_NewJewel.GetComponent<JewelBH> ();

        AddNewJewel(jwl,n);

        jwl.Setup(this,n,_type);
        return jwl;
    }

    /// <summary>
    /// Frees a slot: the object is destroyed and the entry nulled so getAvailableSlot hands the id
    /// out again.
    /// </summary>
    public void DestroyJewel(int i){
        if(l_Jewels[i]){
            Destroy(l_Jewels[i].gameObject);
            l_Jewels[i]=null;
        }
    }

    /// <summary>
    /// Cancels a pending selection only if it belongs to the given jewel.
    /// </summary>
    public void DeselectJewel(int id){
        if(J1 && J1.GetID()==id) {
            J1.Restore(0);
            J1=null;
        }
    }

    /// <summary>
    /// Input is accepted only when no phase is in progress and the timer is running.
    /// </summary>
    public bool CanJewelBeTouched(){
        return !b_swapping && !b_MatchInAction && !b_ColumnsInAction && m_Timer.b_Active;
    }

    /// <summary>
    /// Starts a swap of jewel _id with its neighbour in direction _dir (1 up, 2 right, 3 down, 4
    /// left, in world space). If there is a neighbour, both jewels tween into each other's local
    /// position over 0.25 s and each reports to CheckMovedJewels; if not, the swap is abandoned and
    /// the jewel restored. Calls made while a swap is running are ignored.
    /// </summary>
    public void MoveJewel(int _id, int _dir) {
        if(!b_swapping) {
            b_swapping=true;
            J1=l_Jewels[_id];

            Vector3 j1o = J1.transform.localPosition;
            Vector3 j2p = J1.transform.position;

            switch(_dir) {
                case 1:
                j2p.y=j2p.y+f_diff;
                break;
                case 2:
                j2p.x=j2p.x+f_diff;
                break;
                case 3:
                j2p.y=j2p.y-f_diff;
                break;
                case 4:
                j2p.x=j2p.x-f_diff;
                break;
            }

            J2=GetJwlInPos(j2p);

            if(J2) {
                i_MovedCnt=0;
                // The tweens run in local space, so the target switches from the world probe point
                // to J2's local position.
                j2p=J2.transform.localPosition;
                Statics.PlaySound(J1.gameObject,iTween.Hash("audioclip",a_MoveJWL));
                iTween.MoveTo(J1.gameObject, iTween.Hash("x", j2p.x, "y", j2p.y, "time", .25f,"isLocal",true, "oncomplete", "CheckMovedJewels","oncompletetarget",gameObject));
                iTween.MoveTo(J2.gameObject, iTween.Hash("x", j1o.x, "y", j1o.y, "time", .25f,"isLocal",true, "oncomplete", "CheckMovedJewels","oncompletetarget",gameObject));
            } else {
                b_swapping=false;
                J1.Restore(0);
                J1=null;
            }
        }
    }

    /// <summary>
    /// Runs once per finished swap tween; only the second call resolves the swap.
    /// </summary>
    private void CheckMovedJewels() {
        i_MovedCnt++;
        if(i_MovedCnt==2) {
            b_swapping=false;
            J1.Restore(1);
            J2.Restore(1);
            CheckForMatches();
        }
    }

    /// <summary>
    /// Resolves a finished swap in one of three ways. Two power-ups combine through the scanner's
    /// mix. A ColorMash with a plain jewel clears every jewel of that jewel's type. Otherwise both
    /// jewels are scanned for lines, which are merged into one match, and a plain swap with no line
    /// is tweened back unless free mode is on.
    /// </summary>
    private void CheckForMatches() {
        JewelPowerUp j1=J1.getPowerUp();
        JewelPowerUp j2=J2.getPowerUp();
        if(j1!=JewelPowerUp.None && j2!=JewelPowerUp.None) {

            JewelPowerUp mix = m_JWLScan.GetPowerMix(j1,j2);
            AddPowerMixMatch(J1,J2,mix);

            J1=null;
            J2=null;
        } else {
            if(j1==JewelPowerUp.ColorMash || j2==JewelPowerUp.ColorMash) {
                if(j1!=j2) {
                    bool j1cm;
                    if(j1==JewelPowerUp.ColorMash) {
                        j1cm=true;
                    } else {
                        j1cm=false;
                    }

                    if(!b_FreeMode){
                        // ArrangeColumnsFrom uses column refs to choose which columns refill, so
                        // the refs are exchanged to match the jewels' new x positions.
                        int c1=J1.GetColumnRef();
                        int c2=J2.GetColumnRef();

                        J1.SetColumnRef(c2);
                        J2.SetColumnRef(c1);
                    }

                    List<JewelBH> match;
                    if(j1cm) {
                        // Every jewel of the other jewel's type, popping in a staggered order set
                        // by AddCMPoof; the ColorMash jewel is flagged and joins the match.
                        match=getColorMash(J2.GetType());
                        AddCMPoof(match);

                        J1.b_CMact=true;
                        match.Add(J1);
                        SetJewelSFX(J1,a_ColorMash);
                    } else {
                        match=getColorMash(J1.GetType());
                        AddCMPoof(match);

                        J2.b_CMact=true;
                        match.Add(J2);
                        SetJewelSFX(J2,a_ColorMash);
                    }

                    J1.setPowerUp(JewelPowerUp.None);
                    J2.setPowerUp(JewelPowerUp.None);

                    if(j1cm) {
                        m_VFX.ShowColorMashFX(J1,J2);
                        J1.SetTrigger(true);
                    } else {
                        m_VFX.ShowColorMashFX(J2,J1);
                        J2.SetTrigger(true);
                    }

                    if(match.Count>0) {
                        AddMatch(match);
                    }

                    J1=null;
                    J2=null;
                }
            } else {
                // Each scan collects whole lines through its jewel and may turn that jewel into a
                // power-up. A found line always holds at least 3 jewels, so each count is either 0
                // or 3 or more.
                List<JewelBH> match1 = new List<JewelBH>();
                List<JewelBH> matche1= new List<JewelBH>();
                bool b_create1=AddAdjacentJewels(J1,matche1);

                List<JewelBH> matche2= new List<JewelBH>();
                bool b_create2=AddAdjacentJewels(J2,matche2);


                // In free mode the swap always stands, so column refs are exchanged whether or not
                // a line formed.
                if(b_FreeMode){
                    int c1=J1.GetColumnRef();
                    int c2=J2.GetColumnRef();

                    J1.SetColumnRef(c2);
                    J2.SetColumnRef(c1);
                }

                if(matche1.Count>1 || matche2.Count>1) {
                    // Outside free mode the refs only change when a line makes the swap stand.
                    if(!b_FreeMode){
                        int c1=J1.GetColumnRef();
                        int c2=J2.GetColumnRef();

                        J1.SetColumnRef(c2);
                        J2.SetColumnRef(c1);
                    }

                    // One trigger per swap: J1 if it formed a line, otherwise J2. The lines from
                    // both jewels go into one combined match.
                    bool bb=false;
                    if(matche1.Count>1) {
                        bb=true;
                        J1.SetTrigger(true);
                        SetJewelSFX(J1,null);
                        for(int i=0; i<matche1.Count; i++) {
                            AddJwlTo(matche1[i],match1);
                        }
                    }
                    if(matche2.Count>1) {
                        if(!bb) {
                            bb=true;
                            J2.SetTrigger(true);
                            SetJewelSFX(J2,null);
                        }
                        for(int i=0; i<matche2.Count; i++) {
                            AddJwlTo(matche2[i],match1);
                        }
                    }
                    if(match1.Count>0) {
                        AddMatch(match1);
                    }
                }

                // With no line outside free mode, each jewel tweens back to the other's current
                // world spot, which is its own cell before the swap.
                if(matche1.Count==0 && matche2.Count==0 && !b_FreeMode) {
                    Vector3 p1=J1.transform.position;
                    Vector3 p2=J2.transform.position;

                    J1.ReturnToOrigin(p2.x,p2.y);
                    J2.ReturnToOrigin(p1.x,p1.y);

                    Statics.PlaySound(J1.gameObject,iTween.Hash("audioclip",a_MoveWrong));
                }
            }
        }
        J1=null;
        J2=null;
    }

    /// <summary>
    /// Finds every line of three or more of _jwl's type through it, scanning four directions into
    /// _list, and returns whether this call gave _jwl a new power-up. Outside _scanMode it also
    /// picks the power-up from the line shape and feeds the multiplier counter. c1 and c2 count
    /// jewels found scanning up and down; c3 and c4 count left and right.
    /// </summary>
    public bool AddAdjacentJewels(JewelBH _jwl, List<JewelBH> _list, bool _scanMode=false) {
        bool bh=false;
        bool bv=false;

        int c1=0;//+
        int c2=0;//-

        int c3=0;//-
        int c4=0;//+

        List<JewelBH> list1  = new List<JewelBH>();

        Vector3 pos =_jwl.transform.position;

        bool b_PWRCreated=false;

        GetSameJwlsFrom(_jwl,pos,new Vector2(0,f_diff),list1);
        c1=list1.Count;
        if(list1.Count>0) {
            bv=true;
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();
        GetSameJwlsFrom(_jwl,pos,new Vector2(0,-f_diff),list1);
        c2=list1.Count;
        if(list1.Count>0) {
            bv=true;
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();
        GetSameJwlsFrom(_jwl,pos,new Vector2(-f_diff,0),list1);
        c3=list1.Count;
        if(list1.Count>0) {
            bh=true;
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();
        GetSameJwlsFrom(_jwl,pos,new Vector2(f_diff,0),list1);
        c4=list1.Count;
        if(list1.Count>0) {
            bh=true;
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        if(!_scanMode){

        int whichPWR=0;

        if(bh || bv) {
            if(bh && bv) {
                bool cross=false;
                // Both axes hit. If the vertical arm lies on one side only (c1>=2 with c2==0, or
                // the reverse) and there is a horizontal arm, whichPWR is 4 (Bomb); a vertical
                // line running through _jwl gives 3 (Cross). E.g. the corner of an L with arms up
                // and right gives c1=3, c2=0, c4=3 and a Bomb; c1=3 with c2=3 gives a Cross.
                if(c1>=2){
                    if (c3>=2 || c4>=2){
                        if(c2==0){
                            cross=true;
                        }
                    }
                }

                else if (c2>=2){
                    if (c3>=2 || c4>=2){
                        if(c1==0){
                            cross=true;
                        }
                    }
                }

                if(cross){
                    whichPWR=4;
                }else{
                    whichPWR=3;
                }
            } else if(bh) {
                // A horizontal five centred on _jwl scans 4 each way: for cells -2..2, the
                // recursion from cell 0 reaches cell 2. That gives ColorMash; anything shorter
                // counts as a line.
                if(c3==4 && c4==4){
                    whichPWR=5;
                }else{
                    whichPWR=1;
                }
            } else {
                if(c1==4 && c2==4){
                    whichPWR=5;
                }else{
                    whichPWR=2;
                }
            }
        }

        // A power-up the jewel already holds is never replaced.
        if(!_jwl.isPowerUpReady()){
            bool powerCreated=false;
            switch(whichPWR) {
                case 1:
                // c3>3 is the same as c3>=4, a horizontal four. E.g. cells 0..3 scanned right from
                // cell 0 give c4=4; a plain three gives at most 3 and no power-up.
                if(c3>3 || c4>3){
                    _jwl.setPowerUp(JewelPowerUp.LineH);
                    powerCreated=true;
                }
                break;
                case 2:
                if(c1>=4 || c2>=4){
                    _jwl.setPowerUp(JewelPowerUp.LineV);
                    powerCreated=true;
                }
                break;
                case 3:
                _jwl.setPowerUp(JewelPowerUp.Cross);
                powerCreated=true;
                break;
                case 4:
                _jwl.setPowerUp(JewelPowerUp.Bomb);
                powerCreated=true;
                break;
                case 5:
                _jwl.setPowerUp(JewelPowerUp.ColorMash);
                powerCreated=true;
                break;
            }

            if(powerCreated){
                b_PWRCreated        = true;
                if(whichPWR==5){
                    Statics.PlaySound(_jwl.gameObject,iTween.Hash("audioclip",a_CreateColor));
                }else{
                    Statics.PlaySound(_jwl.gameObject,iTween.Hash("audioclip",a_CreatePWR));
                }
            }
        }

        // Any jewel holding a power-up here, new or old, counts toward the multiplier pickup while
        // none is on screen and the multiplier is below 5.
        if(_jwl.isPowerUpReady()){
            if(!b_MultiplierOnScreen && i_Multiplier<5){
                i_BigMatchCounter++;
            }
        }

        }

        return b_PWRCreated;
    }

    /// <summary>
    /// Walks in direction _v2. If the cells at _pos+_v2 and _pos-_v2 both hold an available,
    /// unmatched jewel of _jwl's type other than _jwl, all three join _list; the walk then repeats
    /// from the +_v2 neighbour. This finds a line wherever _jwl sits in it, as long as it has a
    /// same-type neighbour on the +_v2 side. _pos may differ from _jwl's real position, which
    /// getPossibleMatchFrom uses to test a jewel in a would-be cell.
    /// </summary>
    private void GetSameJwlsFrom(JewelBH _jwl, Vector3 _pos, Vector2 _v2, List<JewelBH> _list) {
        Vector3 p1=_pos;
        p1.x+=_v2.x;
        p1.y+=_v2.y;

        Vector3 p2=_pos;
        p2.x-=_v2.x;
        p2.y-=_v2.y;

        JewelBH j1=GetJwlInPos(p1);
        JewelBH j2=GetJwlInPos(p2);

        if(j1) {
            // Excluding _jwl's own id matters when _pos is hypothetical and _jwl's real cell is
            // one of the probed neighbours; a GetMatchID of -1 means the jewel is not already in a
            // match.
            if(j1.GetType()!=_jwl.GetType() || j1.GetID()==_jwl.GetID() || !j1.IsAvailable() || j1.GetMatchID()!=-1) {
                j1=null;
            }
        }

        if(j2) {
            if(j2.GetType()!=_jwl.GetType() || j2.GetID()==_jwl.GetID() || !j2.IsAvailable() || j2.GetMatchID()!=-1) {
                j2=null;
            }
        }


        if(j1 && j2) {
            AddJwlTo(j1,_list);
            AddJwlTo(j2,_list);
            AddJwlTo(_jwl,_list);
        }

        if(j1) {
            GetSameJwlsFrom(j1,j1.transform.position,_v2,_list);
        }
    }

    /// <summary>
    /// Collects every available jewel stepping from _jwl by _v3 until the first empty or
    /// unavailable cell; _jwl itself is not added. Callers pass Vector2 steps, which widen to
    /// Vector3 with z 0.
    /// </summary>
    protected void GetJwlsFromPoint(JewelBH _jwl, Vector3 _v3, List<JewelBH> _list) {
        Vector3 p=_jwl.transform.position;
        p.x+=_v3.x;
        p.y+=_v3.y;

        JewelBH j=GetJwlInPos(p);

        if(j){
            if(!j.IsAvailable()) {
                j=null;
            }
        }

        if(j) {
            AddJwlTo(j,_list);
            GetJwlsFromPoint(j,_v3,_list);
        }
    }

    /// <summary>
    /// Same walk, starting from a raw position instead of a jewel.
    /// </summary>
    protected void GetJwlsFromPoint(Vector3 _pos, Vector3 _v3, List<JewelBH> _list) {
        Vector3 p=_pos;
        p.x+=_v3.x;
        p.y+=_v3.y;

        JewelBH j=GetJwlInPos(p);
        if(j){
            if(!j.IsAvailable()) {
                j=null;
            }
        }
        if(j) {
            AddJwlTo(j,_list);
            GetJwlsFromPoint(j,_v3,_list);
        }
    }

    /// <summary>
    /// Appends jwl unless a jewel with the same id is already listed, and returns true only when it
    /// appended. Deduplicating by id keeps merged blast areas from counting a jewel twice.
    /// </summary>
    public static bool AddJwlTo(JewelBH jwl, List<JewelBH> list) {
        bool added=false;
        if(list.Count>0) {
            foreach(JewelBH j in list) {
                if(j==null || j.GetID()==jwl.GetID()) {
                    added=true;
                }
            }
        }

        if(!added) {
            list.Add(jwl);
        }
        return !added;
    }

    /// <summary>
    /// An index equal to Count appends; a smaller index overwrites that slot.
    /// </summary>
    public void AddNewJewel(JewelBH _jwl, int _index){
        if(_index==l_Jewels.Count){
            l_Jewels.Add(_jwl);
        }else{
            l_Jewels[_index]=_jwl;
        }
    }

    /// <summary>
    /// Merges _list1 into _listresult, skipping ids already present.
    /// </summary>
    public void AddFromListToList(List<JewelBH> _list1, List<JewelBH> _listresult, float _delay = 0) {
        for(int i=0; i<_list1.Count; i++) {
            AddJwlTo(_list1[i],_listresult);
        }
    }

    public static bool isJewelIn(JewelBH _jwl, List<JewelBH> _list) {
        for(int i=0; i<_list.Count; i++) {
            if(_list[i].GetID()==_jwl.GetID()) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Wraps a jewel list in a new Match GameObject under go_MatchHolder, puts it in the first null
    /// slot of list_Matches or appends it, and tells it its slot index. Starting the match phase
    /// also drops the current hint, so a fresh one is searched once the board settles.
    /// </summary>
    private void AddMatch(List<JewelBH> _list) {
        int pos=-1;
        if(list_Matches.Count>0) {
            for(int i=0; i<list_Matches.Count; i++) {
                if(list_Matches[i]==null) {
                    pos=i;
                    break;
                }
            }
        }
        GameObject go=new GameObject();
        go.name="Match "+_list.Count;
        go.AddComponent<Match>();
        Match match=go.GetComponent<Match>();
        match.SetJewelList(_list,this);
        go.transform.parent=go_MatchHolder.transform;
        if(pos!=-1) {
            list_Matches[pos]=match;
            list_Matches[pos].SetIndex(pos);
        } else {
            list_Matches.Add(match);
            pos=list_Matches.Count-1;
            list_Matches[pos].SetIndex(pos);
        }

        if(!b_MatchInAction) {
            b_MatchInAction=true;
            i_hintFound=-1;
        }
    }

    /// <summary>
    /// Builds the effect of swapping two power-ups, with pwr chosen by the scanner. Area mixes
    /// gather every jewel hit, plus both swapped jewels, into one match. Colour mixes arm every
    /// jewel of the non-ColorMash jewel's type with a power-up and chain their pops with staggered
    /// delays. RainbowBlast starts the board-wide blast instead of a match.
    /// </summary>
    private void AddPowerMixMatch(JewelBH j1,JewelBH j2, JewelPowerUp pwr) {
        List<JewelBH> match     = new List<JewelBH>();
        List<JewelBH> list      = null;
        AddJwlTo(j1,match);
        AddJwlTo(j2,match);

        int rand                = -1;

        bool coloredList        = false;

        bool b_AddMatch         = true;

        switch (pwr) {
        case JewelPowerUp.ActivateBoth:
            // ActivateBoth: each jewel's own power-up area is added, and both jewels keep their
            // power-ups.
            AddPowerAdjacents(j1,match);
            AddPowerAdjacents(j2,match);
            SetJewelSFX(j1,null);
            SetJewelSFX(j2,null);
            break;
        case JewelPowerUp.Shuriken:
            j1.setPowerUp(JewelPowerUp.None);
            j2.setPowerUp(JewelPowerUp.None);

            AddPowerAdjacents(j1,match);
            AddShurikenX(j1,match);
            SetJewelSFX(j1,a_Shuriken);
            SetJewelSFX(j2,a_Bomb);
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.Shuriken);
            break;
        case JewelPowerUp.MacroBomb:
            j1.setPowerUp(JewelPowerUp.None);
            j2.setPowerUp(JewelPowerUp.None);
            SetJewelSFX(j1,a_MacroBomb);
            // MacroBomb clears the 5x5 block around j1: the eight neighbours plus the ring two
            // cells out.
            AddFromListToList(getSurrounding(j1,false),match);
            AddFromListToList(getSurrounding(j1,true),match);
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.MacroBomb);
            break;
        case JewelPowerUp.BombLineH:
            j1.setPowerUp(JewelPowerUp.None);
            j2.setPowerUp(JewelPowerUp.None);
            SetJewelSFX(j1,a_Bomb);
            SetJewelSFX(j2,a_BombLine);
            // BombLineH: every jewel in the 3x3 block around j1 contributes its full row, so three
            // whole rows clear. BombLineV does the same with columns, and BombCross with both.
            AddFromListToList(getSurrounding(j1,false),match);
            list = new List<JewelBH>();
            for(int i=0; i<match.Count; i++) {
                AddFromListToList(getLineH(match[i]),list);
            }

            AddFromListToList(list,match);
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.BombLineH);
            break;
        case JewelPowerUp.BombLineV:
            j1.setPowerUp(JewelPowerUp.None);
            j2.setPowerUp(JewelPowerUp.None);
            SetJewelSFX(j1,a_Bomb);
            SetJewelSFX(j2,a_BombLine);
            AddFromListToList(getSurrounding(j1,false),match);
            list = new List<JewelBH>();
            for(int i=0; i<match.Count; i++) {
                AddFromListToList(getLineV(match[i]),list);
            }
            AddFromListToList(list,match);
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.BombLineV);
            break;
        case JewelPowerUp.BombCross:
            j1.setPowerUp(JewelPowerUp.None);
            j2.setPowerUp(JewelPowerUp.None);
            SetJewelSFX(j1,a_Bomb);
            SetJewelSFX(j2,a_BombLine);
            AddFromListToList(getSurrounding(j1,false),match);
            list = new List<JewelBH>();
            for(int i=0; i<match.Count; i++) {
                AddFromListToList(getLineH(match[i]),list);
                AddFromListToList(getLineV(match[i]),list);
            }
            AddFromListToList(list,match);
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.BombCross);
            break;
        case JewelPowerUp.ColorLineH:
            list       = new List<JewelBH>();
            // Colour mixes target the type of whichever swapped jewel is not the ColorMash.
            if(j1.getPowerUp()==JewelPowerUp.ColorMash) {
                AddFromListToList(getColorMash(j2.GetType()),list);
            } else {
                AddFromListToList(getColorMash(j1.GetType()),list);
            }
            SetJewelSFX(j1,a_ColorMix);
            for(int i=0; i<list.Count; i++) {
                list[i].setPowerUp(JewelPowerUp.LineH);
                list[i].Poof();
            }
            coloredList=true;
            break;
        case JewelPowerUp.ColorLineV:
            list       = new List<JewelBH>();
            if(j1.getPowerUp()==JewelPowerUp.ColorMash) {
                AddFromListToList(getColorMash(j2.GetType()),list);
            } else {
                AddFromListToList(getColorMash(j1.GetType()),list);
            }
            SetJewelSFX(j1,a_ColorMix);
            for(int i=0; i<list.Count; i++) {
                list[i].setPowerUp(JewelPowerUp.LineV);
                list[i].Poof();
            }
            coloredList=true;
            break;
        case JewelPowerUp.ColorLines:
            list            = new List<JewelBH>();
            if(j1.getPowerUp()==JewelPowerUp.ColorMash) {
                AddFromListToList(getColorMash(j2.GetType()),list);
            } else {
                AddFromListToList(getColorMash(j1.GetType()),list);
            }
            SetJewelSFX(j1,a_ColorMix);
            for(int i=0; i<list.Count; i++) {
                // ColorLines gives each jewel LineV or LineH with even odds, since Range(0,2)
                // returns 0 or 1.
                rand    = UnityEngine.Random.Range(0,2);
                if(rand==0) {
                    list[i].setPowerUp(JewelPowerUp.LineV);
                } else {
                    list[i].setPowerUp(JewelPowerUp.LineH);
                }
                list[i].Poof();
            }
            coloredList=true;
            break;
        case JewelPowerUp.ColorBomb:
            list       = new List<JewelBH>();
            if(j1.getPowerUp()==JewelPowerUp.ColorMash) {
                AddFromListToList(getColorMash(j2.GetType()),list);
            } else {
                AddFromListToList(getColorMash(j1.GetType()),list);
            }
            SetJewelSFX(j1,a_ColorMix);
            for(int i=0; i<list.Count; i++) {
                list[i].setPowerUp(JewelPowerUp.Bomb);
                list[i].Poof();
            }
            coloredList=true;
            break;
        case JewelPowerUp.RainbowBlast:
            m_VFX.ShowPowerUpFX(j1,JewelPowerUp.RainbowBlast);
            j1.setPowerUp(JewelPowerUp.RainbowBlast);
            j2.setPowerUp(JewelPowerUp.None);
            Statics.PlaySound(ps_RVortex.gameObject,iTween.Hash("audioclip",a_RBlast));
            getRainbowBlast();
            // No match is added; getRainbowBlast stops play and moves every jewel instead.
            b_AddMatch=false;
            break;
        }

        if(b_AddMatch){
        j1.SetTrigger(true);
        if(coloredList) {
            j1.Poof();
            j2.Poof();
            // Chained delays start at 0.25, and every jewel the armed jewels reach joins the
            // match.
            float delay     = 0.25f;
            List<JewelBH> dly = SetDelayedJewels(list, delay);
            AddFromListToList(dly,match);
            AddMatch(match);
        } else {
            AddMatch(match);
        }
        }
    }

    /// <summary>
    /// Schedules chained pops. Each power-up jewel without a delay yet gets the current delay,
    /// which grows by 0.15 per jewel (0.25, 0.40, 0.55...), and jewels its power-up reaches are
    /// delayed no earlier than it. The result holds those jewels plus the sources. If any jewel in
    /// the result still lacks a delay, it is highlighted and the whole result is processed again
    /// from the running delay, so power-ups caught in a blast fire in turn.
    /// </summary>
    private List<JewelBH> SetDelayedJewels(List<JewelBH> _mainlist, float _initDelay) {
        List<JewelBH> ret   = new List<JewelBH>();
        List<JewelBH> tmp1  = new List<JewelBH>();
        float delay         = _initDelay;
        for(int i=0; i<_mainlist.Count; i++) {
            if(_mainlist[i].isPowerUpReady()  && !_mainlist[i].hasPoofDelayed() ) {
                tmp1.Clear();
                _mainlist[i].SetPoofDelay(delay);
                AddPowerAdjacents(_mainlist[i],tmp1);
                for(int k=0; k<tmp1.Count; k++) {
                    if( !tmp1[k].isPowerUpReady() && !_mainlist[i].hasPoofDelayed() ||
                            tmp1[k].getPowerUp()==JewelPowerUp.ColorMash) {
                        tmp1[k].setPowerUp(JewelPowerUp.None);
                        tmp1[k].SetPoofDelay(delay,false);
                    }

                    if(tmp1[k].GetPoofDelay()<_mainlist[i].GetPoofDelay()) {
                        tmp1[k].SetPoofDelay(_mainlist[i].GetPoofDelay(),false);
                    }
                }

                AddFromListToList(tmp1,ret);
                ret.Add(_mainlist[i]);

                delay += 0.15f;
            }
        }

        bool b_Break = false;
        for(int i=0; i<ret.Count; i++) {
            if(!ret[i].hasPoofDelayed()) {
                HighlightJwl(ret[i]);
                b_Break=true;
                break;
            }
        }

        if(b_Break) {
            return SetDelayedJewels(ret,delay);
        } else {
            return ret;
        }
    }

    /// <summary>
    /// Rescans each landed column jewel for new lines. A line touching a jewel of an existing match
    /// is merged into that match; any other line becomes a new match triggered by its first jewel.
    /// Jewels flagged isJustCreated are still scanned and can gain a power-up, but they start no
    /// match.
    /// </summary>
    protected void checkMatchesWithList(List<JewelBH> _list) {

        for(int j=0; j<_list.Count;j++) {
            List<JewelBH> mOne  = new List<JewelBH>();
            if(_list[j]!=null) {
                bool b_PWRCreated = AddAdjacentJewels(_list[j],mOne);

                if(!_list[j].isJustCreated()){
                if(mOne.Count>0) {
                    //Search if jewel already in by previous check:
                    int newval  = isMatchNew(mOne);

                    if(newval==-1) {
                        mOne[0].SetTrigger(true);
                        SetJewelSFX(mOne[0],a_Match2);
                        AddMatch(mOne);
                    }
                }
                }
            }
        }
    }

    /// <summary>
    /// Returns the index of the first live match that shares any jewel with _list, after merging
    /// all of _list into it, or -1 if no match shares one.
    /// </summary>
    private int isMatchNew(List<JewelBH> _list) {
        if(list_Matches.Count>0) {
            for(int j=0; j<list_Matches.Count;j++) {
                if(list_Matches[j]!=null) {
                    for(int k=0; k<_list.Count;k++) {
                        if(isJewelIn(_list[k],list_Matches[j].getTotalJewels())) {
                            list_Matches[j].addNewJewels(_list);
                            return j;
                        }
                    }
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Reports whether _jwl has a useful swap, trying the neighbour cells up, down, left and right
    /// in turn. A swap counts if both jewels have power-ups, if _jwl placed in the neighbour's cell
    /// would sit in a line (getPossibleMatchFrom), or if two same-type jewels run from that cell in
    /// any direction except back toward _jwl. A ColorMash jewel always counts.
    /// </summary>
    public bool checkPossibleMatches(JewelBH _jwl) {

        Vector3 pos1=_jwl.transform.position;
        Vector3 pos2=_jwl.transform.position;

        int type =_jwl.GetType();
        float dif=f_diff;

        pos1.y+=dif;
        JewelBH j1=GetJwlInPos(pos1);
        List<JewelBH> matches =new List<JewelBH>();

        if(j1!=null) {
            if(_jwl.isPowerUpReady() && j1.isPowerUpReady()) {
                return true;
            }

            getPossibleMatchFrom(_jwl,matches,pos1.x,pos1.y);
            if(matches.Count>0) {
                return true;
            }

            // For the upward swap this checks for two in a row to the right, to the left and
            // further up; the other three branches mirror this.
            if(getPossibleTwo(type,pos1,dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,-dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,dif)) {
                return true;
            }
        }
        pos1=pos2;
        pos1.y-=dif;
        j1=GetJwlInPos(pos1);
        matches.Clear();
        matches=new List<JewelBH>();
        if(j1!=null) {
            if(_jwl.isPowerUpReady() && j1.isPowerUpReady()) {
                return true;
            }

            getPossibleMatchFrom(_jwl,matches,pos1.x,pos1.y);
            if(matches.Count>0) {
                return true;
            }

            if(getPossibleTwo(type,pos1,dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,-dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,-dif)) {
                return true;
            }
        }

        pos1=pos2;
        pos1.x-=dif;
        j1=GetJwlInPos(pos1);
        matches.Clear();
        matches=new List<JewelBH>();
        if(j1!=null) {
            if(_jwl.isPowerUpReady() && j1.isPowerUpReady()) {
                return true;
            }

            getPossibleMatchFrom(_jwl,matches,pos1.x,pos1.y);
            if(matches.Count>0) {
                return true;
            }

            if(getPossibleTwo(type,pos1,-dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,dif)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,-dif)) {
                return true;
            }
        }

        pos1=pos2;
        pos1.x+=dif;
        j1=GetJwlInPos(pos1);
        matches.Clear();
        matches=new List<JewelBH>();
        if(j1!=null) {
            if(_jwl.isPowerUpReady() && j1.isPowerUpReady()) {
                return true;
            }

            getPossibleMatchFrom(_jwl,matches,pos1.x,pos1.y);
            if(matches.Count>0) {
                return true;
            }

            if(getPossibleTwo(type,pos1,dif,0)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,dif)) {
                return true;
            }

            if(getPossibleTwo(type,pos1,0,-dif)) {
                return true;
            }
        }

        if(_jwl.getPowerUp()==JewelPowerUp.ColorMash) {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Collects lines through _jwl as if it stood at (_posX, _posY); the point is built as a
    /// Vector2, so it reaches GetSameJwlsFrom with z 0.
    /// </summary>
    public void getPossibleMatchFrom(JewelBH _jwl, List<JewelBH>_list, float _posX = 0, float _posY = 0) {

        List<JewelBH> list1  = new List<JewelBH>();
        Vector2 v2           = new Vector2(_posX,_posY);
        float diff           = f_diff;

        GetSameJwlsFrom(_jwl,v2,new Vector2(0,diff),list1);
        if(list1.Count>0) {
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();

        GetSameJwlsFrom(_jwl,v2,new Vector2(0,-diff),list1);
        if(list1.Count>0) {
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();
        GetSameJwlsFrom(_jwl,v2,new Vector2(-diff,0),list1);
        if(list1.Count>0) {
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }

        list1.Clear();
        GetSameJwlsFrom(_jwl,v2,new Vector2(diff,0),list1);
        if(list1.Count>0) {
            for(int i=0; i<list1.Count; i++) {
                AddJwlTo(list1[i],_list);
            }
        }
    }

    /// <summary>
    /// True when the cells one and two steps from _pos along (_dirX, _dirY) both hold available
    /// jewels of _type; e.g. _pos in column 3 with direction (+d, 0) checks columns 4 and 5.
    /// </summary>
    public bool getPossibleTwo(int _type,Vector3 _pos, float _dirX, float _dirY) {

        Vector3 j2      = _pos;
        Vector3 j3      = _pos;
        j2.x           +=_dirX;
        j2.y           +=_dirY;
        j3.x           +=_dirX*2;
        j3.y           +=_dirY*2;

        JewelBH jw2     =GetJwlInPos(j2);
        JewelBH jw3     =GetJwlInPos(j3);

        if(jw2 && jw3 && jw2.GetType()==_type && jw3.GetType()==_type) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Activates the column of every non-null jewel in _list with the given fall combo; a column
    /// that is already active keeps its first combo. Then enters the column phase.
    /// </summary>
    public void ArrangeColumnsFrom(List<JewelBH> _list,int _fallCombo) {
        int n;

        for(int i=0;i<_list.Count;i++){
            if(_list[i]){
            n=_list[i].GetColumnRef();
            if(!list_Columns[n].isActive()){
                list_Columns[n].setActive(true,_fallCombo);
            }
            }
        }

        if(!b_ColumnsInAction) {
            b_ColumnsInAction=true;
        }
    }

    private int getNumActiveColumns(List<Column> _list) {
        int res=0;
        for(int i=0; i<_list.Count; i++) {
            if(_list[i].isActive()) {
                res++;
            }
        }
        return res;
    }

    /// <summary>
    /// Adds the jewels a single power-up reaches, not counting the jewel itself: Bomb adds the
    /// eight neighbours, Cross the four arms, LineH its row and LineV its column. Any other
    /// power-up adds nothing.
    /// </summary>
    private void AddPowerAdjacents(JewelBH _jwl, List<JewelBH> _list) {
        JewelPowerUp _pwr       = _jwl.getPowerUp();
        switch(_pwr) {
        case JewelPowerUp.Bomb:
            AddFromListToList(getSurrounding(_jwl),_list);
            break;
        case JewelPowerUp.Cross:
            float diff  = Statics.getJewelDistance();
            AddFromListToList(getCrossLine(_jwl,new Vector2(0,diff)),_list);
            AddFromListToList(getCrossLine(_jwl,new Vector2(0,-diff)),_list);
            AddFromListToList(getCrossLine(_jwl,new Vector2(-diff,0)),_list);
            AddFromListToList(getCrossLine(_jwl,new Vector2(diff,0)),_list);
            break;
        case JewelPowerUp.LineH:
            AddFromListToList(getLineH(_jwl),_list);
            break;
        case JewelPowerUp.LineV:
            AddFromListToList(getLineV(_jwl),_list);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Non-macro: the eight cells around _jwl, visited up, up-right, right, down-right, down,
    /// down-left, left, up-left, without duplicates. Macro: the ring two cells out, walked from the
    /// top-left corner along the top, right, bottom and left edges with five probes each. Corners
    /// are probed twice and added with List.Add; the repeats are dropped when callers merge the
    /// result with AddFromListToList.
    /// </summary>
    public List<JewelBH> getSurrounding(JewelBH _jwl, bool macro=false) {
        List<JewelBH> list  = new List<JewelBH>();
        Vector3 v3          = _jwl.transform.position;
        float diff          = f_diff;

        JewelBH jj;
        if(!macro){
            v3.y           += diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }
            v3.x           += diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }

            v3              = _jwl.transform.position;

            v3.x           += diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }
            v3.y           -= diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }

            v3              = _jwl.transform.position;

            v3.y           -= diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }
            v3.x           -= diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }

            v3              = _jwl.transform.position;

            v3.x           -= diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }
            v3.y           += diff;
            jj              = GetJwlInPos(v3);
            if(jj) {
                AddJwlTo(jj,list);
            }
        }else{
            float d         = f_diff*2;
            v3.x-=d;
            v3.y+=d;
            for(int i=0;i<5;i++){
                jj              = GetJwlInPos(v3);
                if(jj) {
                    list.Add(jj);
                }
                v3.x+=diff;
            }
            // Each edge loop overshoots by one step, so stepping back puts the next edge's start
            // on the corner just visited.
            v3.x-=diff;
            for(int i=0;i<5;i++){
                jj              = GetJwlInPos(v3);
                if(jj) {
                    list.Add(jj);
                }
                v3.y-=diff;
            }
            v3.y+=diff;
            for(int i=0;i<5;i++){
                jj              = GetJwlInPos(v3);
                if(jj) {
                    list.Add(jj);
                }
                v3.x-=diff;
            }
            v3.x+=diff;
            for(int i=0;i<5;i++){
                jj              = GetJwlInPos(v3);
                if(jj) {
                    list.Add(jj);
                }
                v3.y+=diff;
            }
        }

        return list;
    }

    /// <summary>
    /// Whole row except _jwl, walked both ways to the first gap; found jewels holding LineH lose
    /// it.
    /// </summary>
    public List<JewelBH> getLineH(JewelBH _jwl) {
        List<JewelBH> list = new List<JewelBH>();
        GetJwlsFromPoint(_jwl,new Vector2(-f_diff,0),list);
        GetJwlsFromPoint(_jwl,new Vector2(f_diff,0),list);

        for(int i=0; i<list.Count; i++) {
            if(list[i].getPowerUp()==JewelPowerUp.LineH) {
                list[i].setPowerUp(JewelPowerUp.None);
            }
        }

        return list;
    }

    /// <summary>
    /// Column counterpart of getLineH; it strips LineV instead.
    /// </summary>
    public List<JewelBH> getLineV(JewelBH _jwl) {
        List<JewelBH> list = new List<JewelBH>();
        GetJwlsFromPoint(_jwl,new Vector2(0,-f_diff),list);
        GetJwlsFromPoint(_jwl,new Vector2(0,f_diff),list);

        for(int i=0; i<list.Count; i++) {
            if(list[i].getPowerUp()==JewelPowerUp.LineV) {
                list[i].setPowerUp(JewelPowerUp.None);
            }
        }

        return list;
    }

    public List<JewelBH> getCrossLine(JewelBH _jwl, Vector2 _v2) {
        List<JewelBH> list = new List<JewelBH>();
        GetJwlsFromPoint(_jwl,_v2,list);
        return list;
    }

    /// <summary>
    /// Every jewel of the given type, whether available or not.
    /// </summary>
    public List<JewelBH> getColorMash(int _type) {
        List<JewelBH> list = new List<JewelBH>();
        for(int i=0; i<l_Jewels.Count; i++) {
            if(l_Jewels[i] && l_Jewels[i].GetType()==_type) {
                list.Add(l_Jewels[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Pop delays of 0.2, 0.4, 0.6... and sound pitches of 1.0, 1.1, 1.2... rise with list order.
    /// </summary>
    private void AddCMPoof(List<JewelBH> _list) {
        for(int i=0; i<_list.Count;i++) {
            _list[i].SetPoofDelay(0.2f+0.2f*(1*i),false);//0.2 0.4 0.6 etc..
            SetJewelSFX(_list[i],a_CMJewel,1+0.1f*i);

            m_VFX.ShowPowerUpFX(_list[i],JewelPowerUp.ColorMash);
        }
    }

    /// <summary>
    /// The four diagonals from _jwl, each walked to the first gap.
    /// </summary>
    private void AddShurikenX(JewelBH _jwl, List<JewelBH> _list) {
        GetJwlsFromPoint(_jwl,new Vector2(-f_diff,f_diff),_list);
        GetJwlsFromPoint(_jwl,new Vector2(-f_diff,-f_diff),_list);
        GetJwlsFromPoint(_jwl,new Vector2(f_diff,f_diff),_list);
        GetJwlsFromPoint(_jwl,new Vector2(f_diff,-f_diff),_list);
    }

    /// <summary>
    /// Stops the timer and Update and starts the vortex. Every jewel tweens to local (0,0) over 0.5
    /// s after a random delay of 0.1 to 0.4 s, and onPoofed is sent to each jewel at the end. The
    /// balloon is then shown; ResetFromRB hides both again and rebuilds the board.
    /// </summary>
    private void getRainbowBlast() {
        m_Timer.setActive(false);
        b_GameOn=false;
        ps_RVortex.gameObject.SetActive(true);
        ps_RVortex.Play();

        float rnd           = 0;

        for(int i=0;i<l_Jewels.Count;i++){
            if(l_Jewels[i]){
                rnd=UnityEngine.Random.Range(1,5);
                iTween.MoveTo(l_Jewels[i].gameObject,iTween.Hash("x",0f,"y",0f,"delay",0.1*rnd,"time",0.5f,"isLocal",true, "oncomplete", "onPoofed"));
            }
        }

        RB_Balloon.gameObject.SetActive(true);
        RB_Balloon.Show();
    }

    public void ShowPowerUpFX(JewelBH _jwl, JewelPowerUp _pwr){
        m_VFX.ShowPowerUpFX(_jwl,_pwr);
    }

    public void ShowPowerAddFX(JewelBH _jwl, JewelPowerUp _pwr){
        m_VFX.ShowPowerAddFX(_jwl,_pwr);
    }

    /// <summary>
    /// Pauses only while play is running; UnPause restarts Update and the timer without checking
    /// state.
    /// </summary>
    private void PauseClicked(){
        if(b_GameOn){
            b_GameOn=false;
            m_Timer.setActive(false);
            m_HUD.ShowPause();
        }
    }

    public void UnPause(){
        b_GameOn=true;
        m_Timer.setActive(true);
    }

    /// <summary>
    /// Highlights the current hint jewel; i_hintFound must not be -1 here.
    /// </summary>
    public void ShowHint(){
        HighlightJwl(l_Jewels[i_hintFound]);
    }

    /// <summary>
    /// Draws random indices until one holds a jewel that is not at index _prev and has no power-up;
    /// each miss recurses.
    /// </summary>
    public JewelBH getRandomJewel(int _prev){
        int rnd=UnityEngine.Random.Range(0,l_Jewels.Count);
        if(l_Jewels[rnd]==null){ //If the Jewel was previously destroyed
            return getRandomJewel(_prev);
        }else{

            if(rnd==_prev || l_Jewels[rnd].isPowerUpReady()){
                return getRandomJewel(_prev);
            }else{
                return l_Jewels[rnd];
            }
        }
    }

    /// <summary>
    /// Gives a random plain jewel (never the one at index 0) one of four power-ups, with equal
    /// odds.
    /// </summary>
    public void MakeRandomGem(){
        JewelBH jwl=getRandomJewel(0);
        int p=UnityEngine.Random.Range(0,4);
        JewelPowerUp j = JewelPowerUp.None;
        switch(p){
            case 0: j=JewelPowerUp.LineH;break;
            case 1: j=JewelPowerUp.LineV;break;
            case 2: j=JewelPowerUp.Cross;break;
            case 3: j=JewelPowerUp.Bomb;break;
        }
        jwl.setPowerUp(j);
        jwl.Poof();
    }

    /// <summary>
    /// Same pick, turned into a ColorMash.
    /// </summary>
    public void MakeRandomPearl(){
        JewelBH jwl=getRandomJewel(0);
        jwl.setPowerUp(JewelPowerUp.ColorMash);
        jwl.Poof();
    }

    /// <summary>
    /// The jewel being hammered; while it is non-null, a second hammer is ignored until
    /// ActivateHammeredJewel clears it.
    /// </summary>
    private JewelBH jwl_hmrd;
    public ParticleSystem ps_Thunder;

    /// <summary>
    /// Marks _jwl as the trigger, plays the thunder effect in front of it (z -5), tints it black
    /// and scales it up from half size over 0.25 s. The tween's completion calls
    /// ActivateHammeredJewel.
    /// </summary>
    public void SetHammeredJewel(JewelBH _jwl){
        if(jwl_hmrd==null){
            jwl_hmrd=_jwl;
            jwl_hmrd.SetTrigger(true);
            ps_Thunder.gameObject.SetActive(true);
            Vector3 pos=jwl_hmrd.transform.localPosition;
            pos.z=-5;
            ps_Thunder.transform.localPosition=pos;
            Statics.PlaySound(ps_Thunder.gameObject,iTween.Hash("audioclip",a_ThunderImpact));
            ps_Thunder.Play();
            jwl_hmrd.Tint(Color.black);
            iTween.ScaleFrom(jwl_hmrd.gameObject,iTween.Hash("x",0.5f,"y",0.5f,"time",0.25f,"oncompletetarget",gameObject,"oncomplete","ActivateHammeredJewel"));
        }
    }

    /// <summary>
    /// Upgrades the hammered jewel's power-up one step (none to Bomb, Bomb to MacroBomb, LineH and
    /// LineV to BombLineH and BombLineV, Cross to Shuriken, ColorMash to RainbowBlast). It then
    /// applies that effect as a match, or starts a rainbow blast. Any other power-up leaves
    /// currentPWR as None, so only the jewel itself is matched. Hammer mode then ends and the HUD
    /// is told.
    /// </summary>
    private void ActivateHammeredJewel(){

        bool addMatch=true;
        List<JewelBH> match= new List<JewelBH>();

        AddJwlTo(jwl_hmrd,match);

        JewelPowerUp currentPWR = JewelPowerUp.None;

        switch(jwl_hmrd.getPowerUp()){
            case JewelPowerUp.None:
                currentPWR=JewelPowerUp.Bomb;
                break;
            case JewelPowerUp.Bomb:
                currentPWR=JewelPowerUp.MacroBomb;
                break;
            case JewelPowerUp.LineH:
                currentPWR=JewelPowerUp.BombLineH;
                break;
            case JewelPowerUp.LineV:
                currentPWR=JewelPowerUp.BombLineV;
                break;
            case JewelPowerUp.Cross:
                currentPWR=JewelPowerUp.Shuriken;
                break;
            case JewelPowerUp.ColorMash:
                currentPWR=JewelPowerUp.RainbowBlast;
                break;

        }

        List<JewelBH> list;

        switch(currentPWR){
            case JewelPowerUp.Bomb:
                AddFromListToList(getSurrounding(jwl_hmrd,false),match);
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.Bomb);
                break;
            case JewelPowerUp.MacroBomb:
                jwl_hmrd.setPowerUp(JewelPowerUp.None);
                SetJewelSFX(jwl_hmrd,a_MacroBomb);
                AddFromListToList(getSurrounding(jwl_hmrd,false),match);
                AddFromListToList(getSurrounding(jwl_hmrd,true),match);
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.MacroBomb);
                break;
            case JewelPowerUp.BombLineH:
                jwl_hmrd.setPowerUp(JewelPowerUp.None);
                SetJewelSFX(jwl_hmrd,a_Bomb);
                AddFromListToList(getSurrounding(jwl_hmrd,false),match);
                list = new List<JewelBH>();
                for(int i=0; i<match.Count; i++) {
                    AddFromListToList(getLineH(match[i]),list);
                }
                AddFromListToList(list,match);
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.BombLineH);
                break;
            case JewelPowerUp.BombLineV:
                jwl_hmrd.setPowerUp(JewelPowerUp.None);
                SetJewelSFX(jwl_hmrd,a_Bomb);
                AddFromListToList(getSurrounding(jwl_hmrd,false),match);
                list = new List<JewelBH>();
                for(int i=0; i<match.Count; i++) {
                    AddFromListToList(getLineV(match[i]),list);
                }
                AddFromListToList(list,match);
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.BombLineV);
                break;
            case JewelPowerUp.Shuriken:
                AddPowerAdjacents(jwl_hmrd, match);
                AddShurikenX(jwl_hmrd,match);
                SetJewelSFX(jwl_hmrd,a_Shuriken);
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.Shuriken);
                break;
            case JewelPowerUp.RainbowBlast:
                m_VFX.ShowPowerUpFX(jwl_hmrd,JewelPowerUp.RainbowBlast);
                jwl_hmrd.setPowerUp(JewelPowerUp.RainbowBlast);
                Statics.PlaySound(ps_RVortex.gameObject,iTween.Hash("audioclip",a_RBlast));
                getRainbowBlast();
                addMatch=false;
                break;
        }

        if(addMatch){
            AddMatch(match);
        }

        jwl_hmrd=null;
        b_HammerMode=false;
        m_HUD.HammerUsed();
    }

    /// <summary>
    /// Prepares a sound and hands it to the jewel through SetSFX, only when PPrefs SoundState is 1;
    /// an unset value reads as 0, so nothing plays. A null clip is chosen from the jewel: its
    /// power-up's clip, else Match for the first fall and Match2 for later falls, with Mult taking
    /// over when the jewel holds a multiplier pickup.
    /// </summary>
    public void SetJewelSFX(JewelBH _j, AudioClip _au,float _pitch=1.0f) {
        if(PPrefs.GetInt("SoundState",0)==1){

        AudioClip clip = _au;

        if(clip==null){
        if(_j.isPowerUpReady()) {
            switch(_j.getPowerUp()) {
                case JewelPowerUp.Bomb: clip=a_Bomb;break;
                case JewelPowerUp.LineH:
                case JewelPowerUp.LineV:
                case JewelPowerUp.Cross: clip=a_Line;break;
                case JewelPowerUp.RainbowBlast: clip=a_RBlast;break;
            }
        } else if(_j.getFallComboNum()==1) {
            clip=a_Match;
        } else {
            clip=a_Match2;
        }

        if(_j.getHeldMult()>1){
            clip=a_Mult;
        }

        }

        GameObject fx   = Instantiate(go_SFX) as GameObject;
        SingleSound sfx = fx.GetComponent<SingleSound>();
        sfx.Setup(clip,_pitch);
        _j.SetSFX(sfx);
        }
    }

    /// <summary>
    /// Restarts the idle animation clock with a random whole-number goal from 0 to 4.
    /// </summary>
    private void ResetAnimTimer() {
        f_AnimEl=0;
        int n    = UnityEngine.Random.Range(0,5);
        f_AnimG  = n;
    }

    /// <summary>
    /// Animates a random live jewel, drawing again whenever it hits an empty slot.
    /// </summary>
    private void AnimateRandomJewel() {
        int rnd  = UnityEngine.Random.Range(0,l_Jewels.Count);
        if(l_Jewels[rnd]!=null) {
            l_Jewels[rnd].Animate();
        }else{
            AnimateRandomJewel();
        }
    }

    /// <summary>
    /// Calls bomb on every live jewel, passing _rb through.
    /// </summary>
    public void BombAllJewels(bool _rb=false){
        for(int i=0; i<l_Jewels.Count; i++) {
            if(l_Jewels[i]) {
                l_Jewels[i].bomb(_rb);
            }
        }
    }

    /// <summary>
    /// Rainbow blast bonus of 10000 times the multiplier, e.g. 30000 at multiplier 3.
    /// </summary>
    public void ShowRBPoints(){
        m_ScoreMGR.AddPoints(10000*i_Multiplier);
        m_VFX.ShowRainbowScore(10000*i_Multiplier,gameObject);
    }

    /// <summary>
    /// Shows a point marker at the jewel's local position, parented to this GameObject.
    /// </summary>
    public void HighlightJwl(JewelBH _j, int _type=0){
        m_VFX.ShowPoint(_j.transform.localPosition,gameObject);
    }
}
