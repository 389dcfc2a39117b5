/*
 * Checks and repairs a starting jewel layout and answers board queries for the JWLManager on the
 * same GameObject. FixLayout calls ScanForPreMatches, which records groups of already-matching
 * jewels as temporary Match objects in l_Matches. It then retypes one jewel per group and rescans.
 * Once no group is left, it requires at least three jewels that have a possible move, and
 * otherwise retypes every jewel and starts over. GetNewHint and GetPowerMix are independent
 * lookups used during play.
 */
using UnityEngine;
using System.Collections.Generic;

public class JWLScanner : MonoBehaviour {

    /// <summary>
    /// Taken from this GameObject in Awake; every scan, hint and possible-move check goes through
    /// it.
    /// </summary>
    JWLManager m_JWLMgr;

    /// <summary>
    /// Filled by ScanForPreMatches, read by IsJewelInMatch, and emptied at the start of each
    /// FixLayout pass.
    /// </summary>
    List<Match> l_Matches;

    void Awake() {

        m_JWLMgr = GetComponent<JWLManager>();

        l_Matches = new List<Match>();
    }

    public void FixLayout(List<JewelBH> _list) {

        l_Matches.Clear();

        if (ScanForPreMatches(_list)) {

            // Retyping one jewel per group may not break that group, so the recursive call rescans
            // the whole list. These Match objects only serve detection and are destroyed straight
            // away.
            for (int a = 0; a < l_Matches.Count; a++) {

                l_Matches[a].ChangeRandomJewel();

                Destroy(l_Matches[a].gameObject);
            }
            FixLayout(_list);
        } else {

            // Counts jewels from which the manager reports a possible move; with fewer than 3, the
            // board is treated as stuck.
            int cnt2 = 0;

            for (int a = 0; a < _list.Count; a++) {
                if (m_JWLMgr.checkPossibleMatches(_list[a])) {
                    cnt2++;
                }
            }

            if (cnt2 < 3) {
                Debug.Log("RESET JEWELS");

                int typ = -1;
                // New types can create fresh pre-matches, so the layout is checked again from the
                // top.
                for (int a = 0; a < _list.Count; a++) {
                    typ = Statics.GetRandomNotEqual(0, 7, _list[a].GetType());
                    _list[a].SetType(typ);
                }
                FixLayout(_list);
            }
        }
    }

    /// <summary>
    /// Returns true if at least one group was recorded. Jewels already inside a recorded group are
    /// skipped, so a cluster is recorded once rather than once per member. Reusing l is fine
    /// because SetJewelList copies its entries.
    /// </summary>
    public bool ScanForPreMatches(List<JewelBH> _list) {
        bool b = false;
        List<JewelBH> l = new List<JewelBH>();
        for (int a = 0; a < _list.Count; a++) {

            if (!IsJewelInMatch(_list[a])) {
                l.Clear();
                m_JWLMgr.AddAdjacentJewels(_list[a], l, true);

                if (l.Count > 1) {
                    if (!b) b = true;

                    GameObject g = new GameObject();
                    g.name = "Match " + l.Count;
                    g.AddComponent<Match>();
                    Match m = g.GetComponent<Match>();
                    m.SetJewelList(l, m_JWLMgr);
                    l_Matches.Add(m);
                }
            }
        }
        return b;
    }

    private bool IsJewelInMatch(JewelBH _jwl) {
        if (l_Matches.Count == 0) return false;

        for (int a = 0; a < l_Matches.Count; a++) {
            if (l_Matches[a].ContainsJewel(_jwl)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Picks a random ID among non-null jewels that are neither void nor moving and that have a
    /// possible match. Returns -1 when none qualify. The integer Random.Range excludes its upper
    /// bound, so id stays in range.
    /// </summary>
    public int GetNewHint(List<JewelBH> _list) {
        List<int> l = new List<int>();

        for (int a = 0; a < _list.Count; a++) {

            if (_list[a] != null) {
                if (_list[a].IsAvailable() && m_JWLMgr.checkPossibleMatches(_list[a])) {
                    l.Add(_list[a].GetID());
                }
            }
        }

        if (l.Count > 0) {
            int id = UnityEngine.Random.Range(0, l.Count);

            return l[id];
        }

        return -1;
    }

    /// <summary>
    /// Combines two power-ups by table lookup on j1pwr then j2pwr. For example, Bomb with LineV
    /// gives BombLineV, and Cross with Cross gives Shuriken. Pairs with no entry stay None.
    /// </summary>
    public JewelPowerUp GetPowerMix(JewelPowerUp j1pwr, JewelPowerUp j2pwr, bool b_Swapped = false) {
        JewelPowerUp JWLPMIX = JewelPowerUp.None;

        if (j1pwr == JewelPowerUp.LineH) {
            switch (j2pwr) {
                case JewelPowerUp.Bomb:
                    JWLPMIX = JewelPowerUp.BombLineH;
                    break;
                case JewelPowerUp.LineH:
                case JewelPowerUp.LineV:
                case JewelPowerUp.Cross:
                    JWLPMIX = JewelPowerUp.ActivateBoth;
                    break;
                case JewelPowerUp.ColorMash:
                    JWLPMIX = JewelPowerUp.ColorLineH;
                    break;
            }
        }

        if (j1pwr == JewelPowerUp.LineV) {
            switch (j2pwr) {
                case JewelPowerUp.Bomb:
                    JWLPMIX = JewelPowerUp.BombLineV;
                    break;
                case JewelPowerUp.LineH:
                case JewelPowerUp.LineV:
                case JewelPowerUp.Cross:
                    JWLPMIX = JewelPowerUp.ActivateBoth;
                    break;
                case JewelPowerUp.ColorMash:
                    JWLPMIX = JewelPowerUp.ColorLineV;
                    break;
            }
        }

        if (j1pwr == JewelPowerUp.Cross) {
            switch (j2pwr) {
                case JewelPowerUp.Bomb:
                    JWLPMIX = JewelPowerUp.BombCross;
                    break;
                case JewelPowerUp.LineH:
                case JewelPowerUp.LineV:
                    JWLPMIX = JewelPowerUp.ActivateBoth;
                    break;
                case JewelPowerUp.Cross:
                    JWLPMIX = JewelPowerUp.Shuriken;
                    break;
                case JewelPowerUp.ColorMash:
                    JWLPMIX = JewelPowerUp.ColorLines;
                    break;
            }
        }

        if (j1pwr == JewelPowerUp.Bomb) {
            switch (j2pwr) {
                case JewelPowerUp.Bomb:
                    JWLPMIX = JewelPowerUp.MacroBomb;
                    break;
                case JewelPowerUp.LineH:
                    JWLPMIX = JewelPowerUp.BombLineH;
                    break;
                case JewelPowerUp.LineV:
                    JWLPMIX = JewelPowerUp.BombLineV;
                    break;
                case JewelPowerUp.Cross:
                    JWLPMIX = JewelPowerUp.BombCross;
                    break;
                case JewelPowerUp.ColorMash:
                    JWLPMIX = JewelPowerUp.ColorBomb;
                    break;
            }
        }

        if (j1pwr == JewelPowerUp.ColorMash) {
            switch (j2pwr) {
                case JewelPowerUp.Bomb:
                    JWLPMIX = JewelPowerUp.ColorBomb;
                    break;
                case JewelPowerUp.LineH:
                    JWLPMIX = JewelPowerUp.ColorLineH;
                    break;
                case JewelPowerUp.LineV:
                    JWLPMIX = JewelPowerUp.ColorLineV;
                    break;
                case JewelPowerUp.Cross:
                    JWLPMIX = JewelPowerUp.ColorLines;
                    break;
                case JewelPowerUp.ColorMash:
                    JWLPMIX = JewelPowerUp.RainbowBlast;
                    break;
            }
        }

        // A pair with no entry is retried once with the operands swapped; b_Swapped stops a second
        // retry.
        if (JWLPMIX == JewelPowerUp.None && !b_Swapped) {
            JWLPMIX = GetPowerMix(j2pwr, j1pwr, true);
        }

        return JWLPMIX;
    }
}
