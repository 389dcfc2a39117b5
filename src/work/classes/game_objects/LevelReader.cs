/*
 * Supplies a fixed 8 by 8 board: one digit per cell, parsed into l_nums in Start, plus a mask y of
 * 328.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelReader : MonoBehaviour {

    private List<int> l_nums;

    private int W = -1; //WIDTH
    private int H = -1; //HEIGHT

    private float maskY = -1;

    private string LAYOUT = string.Empty; //levelFile

    void Start() {

        l_nums = new List<int>();
        W = 8;
        H = 8;

        LAYOUT = "1111111111111111111111111111111111111111111111111111111111111111";
        
        maskY = 328f;

        for (int i = 0; i < LAYOUT.Length; i++) {
            // Each character must be a digit, or int.Parse throws.
            int n = int.Parse(LAYOUT.Substring(i, 1));

            l_nums.Add(n);
        }
    }

    public int getW() {
        return W;
    }

    public int getH() {
        return H;
    }

    public List<int> getLayoutNums() {
        return l_nums;
    }

    public float getMaskY() {
        return maskY;
    }
}
