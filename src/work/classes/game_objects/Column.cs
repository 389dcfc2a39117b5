/*
 * Refills one board column after matches. setup takes a copy of the column's jewels, where null
 * marks a removed jewel. Once no jewel still carries a match id, update drops the survivors onto
 * the lowest cells in order and creates random jewels above them for the gaps, so the list keeps
 * its length. Cell positions come from the bottom position and Statics' jewel spacing. isWaiting
 * stays true from setup until a refill has run, and reset clears the flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class Column {

    JWLManager m_JWLMgr;

    List<JewelBH> list_Jewels;

    Vector3 v3_BottomPos;
    Vector3 v3_LocalPos;

    bool b_Active;
    bool b_Ready;
    bool b_Waiting;
    bool b_Coin;

    int i_index;

    int i_fallComboNum = 1;

    int i_heldMult = 1;

    public Column(int _index, Vector3 _pos, Vector3 _localPos, JWLManager _mgr) {

        i_index = _index;
        v3_BottomPos = _pos;
        v3_LocalPos = _localPos;
        m_JWLMgr = _mgr;

        list_Jewels = new List<JewelBH>();
    }

    public void setBottomPos(Vector3 _pos) {
        v3_BottomPos = _pos;
    }

    public void setActive(bool _b, int _fallCombo) {
        b_Active = _b;
        i_fallComboNum = _fallCombo;
    }

    public void SetCoin(bool _b) {
        b_Coin = _b;
    }

    public void setup(List<JewelBH> _list, int _mult, float _delay) {

        // The list is copied, so later changes to the caller's list do not reach this column.
        list_Jewels = new List<JewelBH>(_list);

        i_heldMult = _mult;

        b_Ready = true;
        b_Waiting = true;
    }

    public void update(float _dt) {

        // A jewel whose match id is not -1 is still matched, so the whole refill waits for a later
        // update and isWaiting stays true.
        for (int a = 0; a < list_Jewels.Count; a++) {
            if (list_Jewels[a] != null && list_Jewels[a].GetMatchID() != -1) {
                return;
            }
        }

        List<JewelBH> l = new List<JewelBH>();

        for (int a = 0; a < list_Jewels.Count; a++) {
            if (list_Jewels[a] != null) {
                // l.Count is the cell the jewel lands on. It differs from a only when a gap lies
                // below. For example, with [A, null, B], B moves from cell 2 to cell 1 while A
                // stays put.
                if (l.Count != a) {
                    list_Jewels[a].SetFallPos(GetCellPos(l.Count));
                    list_Jewels[a].setFallComboNum(i_fallComboNum);
                    list_Jewels[a].Fall();
                }
                l.Add(list_Jewels[a]);
            }
        }

        int left = l.Count;

        // One new jewel is made per gap. With 6 cells and 4 survivors, a runs 4 and 5. The new
        // jewels start at the local position and one f_JWLDiff above it, and fall to cells 4 and
        // 5.
        for (int a = left; a < list_Jewels.Count; a++) {

            JewelBH jwl = m_JWLMgr.CreateJewel(UnityEngine.Random.Range(0, 7));

            Vector3 v3 = v3_LocalPos;
            v3.y += (a - left) * Statics.f_JWLDiff;
            jwl.transform.localPosition = v3;

            jwl.SetColumnRef(i_index);
            jwl.setJustCreated(true);
            jwl.setFallComboNum(i_fallComboNum);

            // Only the lowest new jewel can get the coin. The held multiplier goes to the top
            // cell's jewel, and only when that jewel is new.
            if (a == left && b_Coin) {
                jwl.SetCoin();
            }

            if (a == list_Jewels.Count - 1 && i_heldMult > 1) {
                jwl.setHeldMult(i_heldMult);
            }

            jwl.SetFallPos(GetCellPos(a));
            jwl.Fall();

            l.Add(jwl);
        }

        list_Jewels = l;

        b_Waiting = false;
    }

    Vector3 GetCellPos(int _k) {
        Vector3 v3 = v3_BottomPos;
        v3.y += _k * Statics.getJewelDistance();
        return v3;
    }

    public void reset(bool _clear) {

        b_Active = false;
        b_Ready = false;
        b_Waiting = false;
        b_Coin = false;

        i_heldMult = 1;

        if (_clear) {
            for (int a = 0; a < list_Jewels.Count; a++) {
                // Before the list is emptied, jewels that are not matched get their combo count
                // set back to 1.
                if (list_Jewels[a] != null && list_Jewels[a].GetMatchID() == -1) {
                    list_Jewels[a].setFallComboNum(1);
                }
            }
            list_Jewels.Clear();
        }
    }

    public Vector3 getBottomPos() {
        return v3_BottomPos;
    }

    public List<JewelBH> getJewelList() {
        return list_Jewels;
    }

    public int getHeldMult() {
        return i_heldMult;
    }

    public bool isActive() {
        return b_Active;
    }

    public bool isReady() {
        return b_Ready;
    }

    public bool isWaiting() {
        return b_Waiting;
    }

    public bool isDoneFalling() {
        for (int a = 0; a < list_Jewels.Count; a++) {
            if (list_Jewels[a].IsFalling()) {
                return false;
            }
        }
        return true;
    }
}
