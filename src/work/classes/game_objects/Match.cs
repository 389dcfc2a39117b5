/*
 * Tracks one group of jewels being cleared together and decides when it is finished. SetJewelList
 * fills it, then Animate poofs each member and pulls in jewels hit by exploding power-ups. Update
 * then polls every frame until the expected number of members are gone. It then destroys them
 * through JWLManager and releases any jewel that just gained its power. i_blowedJwls holds that
 * expected count, and i_capacity bounds the polling loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class Match : MonoBehaviour {

    public List<JewelBH> list_jwls;
    public List<int> list_JewelTypes;

    JWLManager m_JWLMgr;

    public bool b_Animating;
    public bool b_Done;
    bool b_Ready;

    public bool b_hasPowerUp;

    /// <summary>
    /// Starts at the member count, drops by one for each power-up jewel that survives its Poof, and
    /// rises by one for each jewel added by addNewJewels.
    /// </summary>
    public int i_blowedJwls;

    public int cnt;

    JewelBH JWL_Trigger;

    int i_fallComboNum = 1;

    int i_heldMult = 1;

    int i_index = -1;

    /// <summary>
    /// Kept equal to list_jwls.Count by Animate and addNewJewels.
    /// </summary>
    public int i_capacity = -1;

    // Use this for initialization
    void Awake() {

        list_jwls = new List<JewelBH>();

        list_JewelTypes = new List<int>();
    }

    /// <summary>
    /// Copies the entries, so the caller may clear and reuse its list; the first member flagged as
    /// trigger becomes JWL_Trigger.
    /// </summary>
    public void SetJewelList(List<JewelBH> list, JWLManager _mgr) {

        m_JWLMgr = _mgr;

        for (int a = 0; a < list.Count; a++) {

            if (JWL_Trigger == null) {
                if (list[a].isTrigger()) {
                    JWL_Trigger = list[a];
                }
            }

            list_jwls.Add(list[a]);
        }

        b_Ready = true;
    }

    public void Animate() {

        int highestFallComboNum = 1;

        i_blowedJwls = list_jwls.Count;

        i_capacity = list_jwls.Count;

        // list_jwls.Count is re-read on each pass, so jewels appended by addNewJewels during this
        // loop are visited too.
        for (int a = 0; a < list_jwls.Count; a++) {

            // Keeps the highest held multiplier and passes null to SetJewelSFX for each jewel that
            // raises it.
            if (list_jwls[a].getHeldMult() > i_heldMult) {
                m_JWLMgr.SetJewelSFX(list_jwls[a], null, 1f);
                i_heldMult = list_jwls[a].getHeldMult();
            }

            if (list_jwls[a].getFallComboNum() > highestFallComboNum) {
                highestFallComboNum = list_jwls[a].getFallComboNum();
            }

            if (list_jwls[a].isPowerUpReady() && list_jwls[a].getPowerUp() != JewelPowerUp.None) {
                m_JWLMgr.SetJewelSFX(list_jwls[a], null, 1f);
            }

            // Poof must run before the power checks: for an already active power it sets
            // b_Exploding, which decides between spreading the blast and discounting a jewel that
            // just gained its power.
            list_jwls[a].Poof();
            list_JewelTypes.Add(list_jwls[a].GetType());

            if (list_jwls[a].isPowerUpReady()) {
                if (list_jwls[a].isExploding()) {

                    switch (list_jwls[a].getPowerUp()) {
                        case JewelPowerUp.Bomb:
                            addNewJewels(m_JWLMgr.getSurrounding(list_jwls[a], false));
                            break;
                        case JewelPowerUp.Cross:
                            // Cross collects lines in all four directions, stepping one jewel
                            // distance at a time.
                            float dist = Statics.getJewelDistance();
                            addNewJewels(m_JWLMgr.getCrossLine(list_jwls[a], new Vector2(0f, dist)));
                            addNewJewels(m_JWLMgr.getCrossLine(list_jwls[a], new Vector2(0f, -dist)));
                            addNewJewels(m_JWLMgr.getCrossLine(list_jwls[a], new Vector2(-dist, 0f)));
                            addNewJewels(m_JWLMgr.getCrossLine(list_jwls[a], new Vector2(dist, 0f)));
                            break;
                        case JewelPowerUp.LineH:
                            addNewJewels(m_JWLMgr.getLineH(list_jwls[a]));
                            break;
                        case JewelPowerUp.LineV:
                            addNewJewels(m_JWLMgr.getLineV(list_jwls[a]));
                            break;
                        case JewelPowerUp.ColorMash:
                            // A ColorMash jewel with b_CMact set adds nothing here.
                            if (!list_jwls[a].b_CMact) {
                                addNewJewels(m_JWLMgr.getColorMash(list_jwls[a].GetType()));
                            }
                            break;
                    }

                } else {
                    // A jewel that just gained its power stays on the board, so it is not waited
                    // for.
                    i_blowedJwls--;
                }
            }
        }

        i_fallComboNum = highestFallComboNum;

        b_Animating = true;
    }

    public void SetIndex(int _i) {
        i_index = _i;

        for (int a = 0; a < list_jwls.Count; a++) {
            list_jwls[a].SetMatchID(_i);
        }
    }

    void Update() {
        if (b_Animating) {

            // A member counts as finished when gone or already destroyed, since Unity's == null is
            // true for destroyed objects. For example, with three members of which one just gained
            // its power, i_blowedJwls is 2, so the match ends once the two plain jewels are gone.
            cnt = 0;

            for (int a = 0; a < i_capacity; a++) { // number_of blowed jewels that (may) have pwr up
                if (list_jwls[a] != null) {
                    if (list_jwls[a].IsGone()) {
                        cnt++;
                    }
                } else {
                    cnt++;
                }
            }

            if (cnt == i_blowedJwls) {

                b_Animating = false;

                // Surviving power-up jewels are released by resetting their match ID to -1; every
                // other member is destroyed through the manager by ID.
                for (int a = 0; a < i_capacity; a++) { // for each jewel in match
                    if (list_jwls[a] != null) {
                        if (list_jwls[a].isPowerUpReady() && !list_jwls[a].isExploding()) {
                            list_jwls[a].SetMatchID(-1);
                        } else {
                            m_JWLMgr.DestroyJewel(list_jwls[a].GetID());
                        }
                    }
                }

                b_Ready = false;
                b_Done = true;
            }
        }
    }

    /// <summary>
    /// Returns the highest held multiplier among live members, at least 1; for example, 1, 3 and 2
    /// give 3.
    /// </summary>
    public int getHeldMult() {

        int mltplr = 1;
        int mltplr2 = 0;

        for (int a = 0; a < list_jwls.Count; a++) {
            if (list_jwls[a]) {
                mltplr2 = list_jwls[a].getHeldMult();
                if (mltplr2 > mltplr) {
                    mltplr = mltplr2;
                }
            }
        }
        return mltplr;
    }

    /// <summary>
    /// list_jwls[cnt] is read as the entry just added, so this relies on AddJwlTo appending to
    /// list_jwls when it returns true. Each added jewel joins this match, is poofed with _delay and
    /// raises i_blowedJwls.
    /// </summary>
    public void addNewJewels(List<JewelBH> _list, float _delay = 0f) {
        
        int cnt = list_jwls.Count;
        bool added = false;

        for (int a = 0; a < _list.Count; a++) {

            added = JWLManager.AddJwlTo(_list[a], list_jwls);

            if (added) {
                list_jwls[cnt].SetMatchID(i_index);
                list_jwls[cnt].Poof(_delay);

                i_blowedJwls++;
                cnt++;
            }
        }

        i_capacity = list_jwls.Count;

        this.gameObject.name = "Match! " + i_capacity;
    }

    /// <summary>
    /// Retypes one random member to a different type, which ScanForPreMatches' caller uses to break
    /// a pre-existing match. The list must not be empty.
    /// </summary>
    public void ChangeRandomJewel() {

        int index = UnityEngine.Random.Range(0, list_jwls.Count);

        int type = Statics.GetRandomNotEqual(0, 7, list_jwls[index].GetType());

        list_jwls[index].SetType(type);
    }

    public List<JewelBH> getTotalJewels() {
        return list_jwls;
    }

    public List<int> getJewelTypes() {
        return list_JewelTypes;
    }

    /// <summary>
    /// Needs at least one member.
    /// </summary>
    public JewelBH getFirstJewel() {
        return list_jwls[0];
    }

    public int getJewelCount() {
        return list_jwls.Count;
    }

    public JewelBH getJewelTrigger() {
        return JWL_Trigger;
    }

    public int getMaxFallComboNum() {
        return i_fallComboNum;
    }

    public bool isReady() {
        return b_Ready;
    }

    public bool isAnimating() {
        return b_Animating;
    }

    public bool isDone() {
        return b_Done;
    }

    /// <summary>
    /// Compares by ID, not by reference.
    /// </summary>
    public bool ContainsJewel(JewelBH _jwl) {
        for (int a = 0; a < list_jwls.Count; a++) {
            if (_jwl.GetID() == list_jwls[a].GetID()) {
                return true;
            }
        }
        return false;
    }

}
