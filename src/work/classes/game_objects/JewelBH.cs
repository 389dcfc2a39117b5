/*
 * Drives one board jewel. It stores its ID, type and column, switches NGUI sprites for type,
 * power-up, multiplier or coin, and forwards press and swipe input to the JWLManager given in
 * Setup. Movement, falling and disappearing run as iTween animations whose completion callbacks
 * set flags such as b_Falling and b_Gone that other code polls. Power-ups work in two stages:
 * setPowerUp only stores the pending power, the first Poof makes it active and keeps the jewel,
 * and a later Poof explodes it. Update plays the sprite-frame animation started by Animate.
 */
using UnityEngine;

public class JewelBH : MonoBehaviour {

    public UISprite UI_Main;
    public UISprite UI_PWR;

    public UILabel UI_Label;

    public TweenAlpha tw_Alpha;

    private JWLManager m_Mgr;

    public bool b_Touched;
    public bool b_Moving;
    public bool b_Falling;
    public bool b_Gone;
    public bool b_justCreated;

    public bool b_Trigger;
    public bool b_PowerTag;

    ////////////////
    // PWR UP VERSION
    JewelPowerUp PWR_ToBecome;
    /// <summary>
    /// Stays None until Poof promotes PWR_ToBecome; getPowerUp returns this field, so a freshly
    /// tagged jewel still reports None.
    /// </summary>
    public JewelPowerUp PWR_Active;

    public bool b_Exploding;
    public bool b_CMact;
    public bool b_PWRShowOnPoof;
    ////////////////
    

    public bool b_Void;

    public int i_ID = -1; //Identifier
    public int i_Type = -1; //Jewel Type
    public int i_Col = -1; //Column Reference / on X
    public int i_MatchID = -1; //match - to which JWL is supposed to belong

    //Dragging Vars
    private float f_DragX;
    private float f_DragY;
    private Vector2 v2_dest;

    //Falling Off
    public Vector3 v3_fallPos;
    public Vector3 v3_Size;

    private float f_fallDelay;
    private float f_PoofDelay;

    private int i_fallComboNum = 1;

    private int i_HeldMult = 1;

    private bool b_PoofDelayed;

    private bool b_Animating;
    private string str_Type;
    private int i_AnimCount = 1;
    private int i_AnimGoal;
    /// <summary>
    /// Seconds between animation frames in Update.
    /// </summary>
    private float f_AnimG = 0.025f;
    private float f_AnimEl;

    public AudioClip a_Select;
    private AudioClip a_PoofSFX;
    private bool b_withSFX;
    private SingleSound ss_SFX;

    string newname = string.Empty;

    bool b_Recolouring;
    Color[] a_Colors;
    int i_ColorCnt;
    bool b_Coin;

    /// <summary>
    /// Must run before any input or Poof, because both dereference m_Mgr. A blank jewel is marked
    /// void and its sprite hidden, so IsAvailable returns false for it.
    /// </summary>
    public void Setup(JWLManager _mgr, int _id, int _type, bool blank = false) {

        m_Mgr = _mgr;

        i_ID = _id;

        SetType(_type);

        v3_Size = Vector3.one;

        if (blank) {
            b_Void = true;
            UI_Main.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Every case first resets the sprite scale. Case 0 also clears the moving, touched and
    /// just-created flags, and case 1 clears only moving. Any other value only rescales.
    /// </summary>
    public void Restore(int _st) {

        UI_Main.transform.localScale = v3_Size;

        switch (_st) {
            case 0:
                b_Moving = false;
                b_Touched = false;
                b_justCreated = false;
                break;
            case 1:
                b_Moving = false;
                break;
        }
    }

    public void SetType(int _type) {

        i_Type = _type;

        UI_Main.spriteName = "jewel" + i_Type;
    }

    public void SetColumnRef(int _c) {
        i_Col = _c;
    }

    public void SetMatchID(int _m) {
        i_MatchID = _m;
    }

    public void SetFalling(bool _b = true) {
        b_Falling = _b;
    }

    public void SetFallPos(Vector3 _v3, float _delay = 0f) {
        v3_fallPos = _v3;
        f_fallDelay = _delay;
    }

    public void setJustCreated(bool b) {
        b_justCreated = b;
    }

    /// <summary>
    /// Changes only the pending power and the visuals. For Bomb, the icon scale is multiplied by
    /// 0.8 from its current value, so repeated calls compound. ColorMash switches to type 10 and
    /// starts a colour cycle instead of showing the power icon.
    /// </summary>
    public void setPowerUp(JewelPowerUp _pwr) {
        PWR_ToBecome = _pwr;

        string pwrname = string.Empty;

        switch (_pwr) {
            case JewelPowerUp.None:
                break;
            case JewelPowerUp.Bomb:
                UI_Main.spriteName = "pwr" + i_Type;
                UI_PWR.spriteName = "bomb";
                UI_PWR.transform.localScale *= 0.8f;
                break;
            case JewelPowerUp.LineH:
                UI_Main.spriteName = "pwr" + i_Type;
                UI_PWR.spriteName = "lineH";
                break;
            case JewelPowerUp.LineV:
                UI_Main.spriteName = "pwr" + i_Type;
                UI_PWR.spriteName = "lineV";
                break;
            case JewelPowerUp.Cross:
                UI_Main.spriteName = "pwr" + i_Type;
                UI_PWR.spriteName = "cross";
                break;
            case JewelPowerUp.ColorMash:
                UI_Main.spriteName = "pearl";
                i_Type = 10;
                i_ColorCnt = 0;
                a_Colors = Statics.GetHeartColors();
                b_Recolouring = true;
                break;
        }

        if (_pwr != JewelPowerUp.None) {

            b_PowerTag = true;

            UI_Main.transform.localScale = v3_Size;

            if (_pwr != JewelPowerUp.ColorMash) {
                UI_PWR.gameObject.SetActive(true);
            }

        } else {

            b_PowerTag = false;
        }
    }

    public void SetPoofDelay(float _f, bool hl = false) {
        // Poof uses this delay for both its sound and its shrink tween.
        f_PoofDelay = _f;
        b_PoofDelayed = true;
    }

    public void SetTrigger(bool _b) {
        b_Trigger = _b;
    }

    public void setFallComboNum(int _i) {
        i_fallComboNum = _i;
    }
    public void raiseFallComboNum() {
        i_fallComboNum++;
    }

    /// <summary>
    /// Shows the multiplier as a white "xN" label on the power-up sprite of the current type.
    /// </summary>
    public void setHeldMult(int _i) {
        i_HeldMult = _i;

        UI_Main.spriteName = "pwr" + i_Type;

        UpdateLabel("x" + i_HeldMult.ToString(), 0);
    }

    public void SetSFX(SingleSound ss) {

        // Null destroys any held sound and disables sound on Poof; a non-null sound is only
        // stored, and the next Poof plays it.
        if (ss == null) {

            if (ss_SFX) {
                ss_SFX.Destroy();
                ss_SFX = null;
            }

            b_withSFX = false;

        } else {

            ss_SFX = ss;

            b_withSFX = true;
        }
    }

    void UpdateLabel(string str, int _withCol = 0) {

        UI_Label.gameObject.SetActive(true);

        UI_Label.text = str;

        // 0 gives white and 1 gives yellow; any other value keeps the current label colour.
        switch (_withCol) {
            case 0:
                UI_Label.color = Color.white;
                break;
            case 1:
                UI_Label.color = Color.yellow;
                break;
        }
    }

    /// <summary>
    /// The coin is collected once: Poof hides the icon, clears b_Coin and hands this jewel to
    /// m_Mgr.AddCoin.
    /// </summary>
    public void SetCoin() {
        UI_PWR.spriteName = "coin";
        UI_PWR.width = 30;
        UI_PWR.height = 30;

        Vector3 v3 = UI_PWR.transform.localPosition;
        v3.x = 10f;
        v3.y = 10f;
        UI_PWR.transform.localPosition = v3;

        UI_PWR.gameObject.SetActive(true);

        b_Coin = true;
    }

    public Vector3 GetLocalPosition() {
        return this.transform.localPosition;
    }

    public Vector3 GetWorldPosition() {
        return this.transform.position;
    }

    public int GetID() {
        return i_ID;
    }

    /// <summary>
    /// Hides object.GetType for JewelBH-typed references and returns the jewel type number instead.
    /// </summary>
    public int GetType() {
        return i_Type;
    }

    public int GetColumnRef() {
        return i_Col;
    }

    public int GetMatchID() {
        return i_MatchID;
    }

    public JewelPowerUp getPowerUp() {
        return PWR_Active;
    }

    public float GetPoofDelay() {
        return f_PoofDelay;
    }

    public int getFallComboNum() {
        return i_fallComboNum;
    }

    public int getHeldMult() {
        return i_HeldMult;
    }

    /// <summary>
    /// Void cells and jewels in the middle of a swap are left out of hints and of Animate.
    /// </summary>
    public bool IsAvailable() {
        return !b_Void && !b_Moving;
    }

    public bool IsGone() {
        return b_Gone;
    }

    public bool IsFalling() {
        return b_Falling;
    }

    public bool isJustCreated() {
        return b_justCreated;
    }

    public bool isPowerUpReady() {
        return b_PowerTag;
    }

    public bool isExploding() {
        return b_Exploding;
    }

    public bool hasPoofDelayed() {
        return b_PoofDelayed;
    }

    public bool isTrigger() {
        return b_Trigger;
    }

    public bool hasCoin() {
        return b_Coin;
    }

    private void OnPress(bool isPressed) {
        // Does nothing while the manager blocks touches or the jewel is moving. In hammer mode,
        // both press and release go to SetHammeredJewel. Otherwise a press selects the jewel and
        // enlarges it by 1.25, and a release restores v3_Size and tells the manager to deselect.
        if (m_Mgr.CanJewelBeTouched() && this.enabled && !b_Moving) {
            //Touch select
            if (m_Mgr.IsHammerMode()) {
                m_Mgr.SetHammeredJewel(this);
            } else {

                if (isPressed) {
                    if (!b_Touched) {
                        b_Touched = true;

                        f_DragX = 0;
                        f_DragY = 0;

                        UI_Main.transform.localScale *= 1.25f;

                        Statics.PlaySound(this.gameObject, iTween.Hash("audioclip", a_Select));
                    }
                } else {
                    if (b_Touched) {
                        b_Touched = false;

                        f_DragX = 0;
                        f_DragY = 0;

                        UI_Main.transform.localScale = v3_Size;

                        m_Mgr.DeselectJewel(i_ID);
                    }
                }
            }
        }
    }

    //Swipe
    private void OnDrag(Vector2 delta) {
        // Drag deltas add up from the press until one axis passes Statics.f_JWLDiff.
        if (m_Mgr.CanJewelBeTouched() && this.enabled && b_Touched) {
            f_DragX += delta.x;
            f_DragY += delta.y;

            int dir = 0;

            // Directions are tested in the order up 1, right 2, down 3, left 4, and the first to
            // pass wins. With a threshold of 20, totals of x=30 and y=25 give 1, because Y is
            // tested first.
            if (f_DragY > Statics.f_JWLDiff && dir == 0) {
                dir = 1;
            }
            if (f_DragX > Statics.f_JWLDiff && dir == 0) {
                dir = 2;
            }
            if (f_DragY < -Statics.f_JWLDiff && dir == 0) {
                dir = 3;
            }
            if (f_DragX < -Statics.f_JWLDiff && dir == 0) {
                dir = 4;
            }

            // Clearing b_Touched keeps the same drag from sending a second move, and b_Moving
            // blocks presses until Restore clears it.
            if (dir != 0) {
                b_Touched = false;
                b_Moving = true;

                m_Mgr.MoveJewel(i_ID, dir);
            }
        }
    }

    private void OnColor(Color _c) {
        if (b_Recolouring) {
            UI_Main.color = _c;
        }
    }

    /// <summary>
    /// Each finished tween starts the next, so the colour loops until b_Recolouring is cleared. The
    /// index wraps after 6, so a_Colors needs at least 7 entries.
    /// </summary>
    private void OnColored() {
        if (b_Recolouring) {
            i_ColorCnt++;

            if (i_ColorCnt == 7) {
                i_ColorCnt = 0;
            }

            iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Main.color, "to", a_Colors[i_ColorCnt], "delay", 0.1f,
                "time", 0.25f, "onupdate", "OnColor", "oncomplete", "OnColored", "oncompletetarget", this.gameObject));
        }
    }

    public void Tint(Color _c) {
        UI_Main.color = _c;
    }

    //Falls off
    public void Fall() {

        SetFalling();

        // Keeps the current z so only x and y move; onFallComplete then resets the touch state and
        // clears b_Falling.
        iTween.MoveTo(this.gameObject, iTween.Hash("delay", f_fallDelay, "position", new Vector3(v3_fallPos.x, v3_fallPos.y, transform.position.z),
            "easetype", "easeInQuad", "time", 0.3, "oncomplete", "onFallComplete"));
    }

    void onFallComplete() {
        Restore(0);
        b_Falling = false;
    }


    /// <summary>
    /// Only plain, available jewels animate. Update steps the sprite through frames 2 to 8 of
    /// jewelT_, then settles on frame 1 and stops.
    /// </summary>
    public void Animate() {

        if (PWR_Active == JewelPowerUp.None && IsAvailable()) {
            f_AnimEl = 0f;

            str_Type = "jewel" + i_Type + "_";
            i_AnimGoal = 8;

            b_Animating = true;
        }
    }

    //EXPLODE

    public void Poof(float _delay = 0f) {

        // Sound and shrink both wait for f_PoofDelay set by SetPoofDelay.
        if (b_withSFX) {
            ss_SFX.Play(f_PoofDelay);
        }

        if (b_Coin) {
            b_Coin = false;

            UI_PWR.gameObject.SetActive(false);

            m_Mgr.AddCoin(this);
        }

        // Plain jewels shrink to zero over 0.5 s and set b_Gone when done.
        if (!b_PowerTag) {

            iTween.ScaleBy(this.gameObject, iTween.Hash("x", 0f, "y", 0f, "delay", f_PoofDelay,
                "time", 0.5, "oncomplete", "onPoofed"));

        } else {

            // On the first Poof of a tagged jewel, the pending power becomes active and the jewel
            // pops back from 1.25 scale. It stays on the board, so Match must not wait for it to
            // go. The sound reference is dropped without being destroyed.
            if (PWR_Active == JewelPowerUp.None) {
                PWR_Active = PWR_ToBecome;

                if (b_PWRShowOnPoof) {
                    b_PWRShowOnPoof = false;
                    UI_PWR.spriteName = newname;
                }

                iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 1.25f, "y", 1.25f, "time", 0.25));

                if (b_Recolouring) {
                    iTween.ValueTo(this.gameObject, iTween.Hash("from", UI_Main.color, "to", a_Colors[i_ColorCnt], "delay", 0.35f,
                "time", 0.25f, "onupdate", "OnColor", "oncomplete", "OnColored", "oncompletetarget", this.gameObject));
                }

                m_Mgr.ShowPowerAddFX(this, PWR_Active);

                ss_SFX = null;
                b_withSFX = false;

            } else {

                if (b_Recolouring) {
                    b_Recolouring = false;
                }

                // A later Poof explodes the active power; Match reads b_Exploding right after
                // calling Poof to decide whether to pull in the power's area.
                b_Exploding = true;

                m_Mgr.ShowPowerUpFX(this, PWR_Active);

                iTween.ScaleBy(this.gameObject, iTween.Hash("x", 0f, "y", 0f, "delay", f_PoofDelay,
                "time", 0.5, "oncomplete", "onPoofed"));
            }
        }
    }

    void onPoofed() {
        b_Gone = true;
    }

    //RETURN BACK

    public void ReturnToOrigin(float _x, float _y) {
        // Tweens back in 0.125 s keeping z; unlike Fall, it changes no state flags.
        iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(_x, _y, transform.position.z),
            "easetype", "easeInQuad", "time", 0.125));
    }

    //FADING

    public void ChangeFadeTo(float _from, float _to) {
    }

    public void Fade(float _delay, bool _forward = true) {
    }

    public void bomb(bool _rb = false) {

        // Flings the jewel with physics. The sideways force is ±10, multiplied by 1 or 2 when _rb
        // is set, since the integer Random.Range(1, 3) yields 1 or 2. The upward force is up to
        // 250, and the object is destroyed after 2 seconds.
        int i = UnityEngine.Random.Range(0, 2);
        int l = (i > 0) ? -1 : 1;

        float f = UnityEngine.Random.Range(0f, 0.5f);

        rigidbody.useGravity = true;
        rigidbody.isKinematic = false;
        int k = _rb ? UnityEngine.Random.Range(1, 3) : 1;
        rigidbody.AddForce(transform.right * (l * 10 * k) + transform.up * f * 500f);

        Destroy(this.gameObject, 2f);
    }

    void Update() {

        if (b_Animating) {
            // Frame time accumulates until it reaches f_AnimG, then one sprite frame is advanced.
            if (f_AnimEl < f_AnimG) {
                f_AnimEl += Time.deltaTime;
            } else {

                f_AnimEl = 0f;

                if (i_AnimCount < i_AnimGoal) {
                    i_AnimCount++;
                } else {
                    i_AnimCount = 1;

                    b_Animating = false;
                }

                UI_Main.spriteName = str_Type + i_AnimCount;
            }
        }
    }
}
