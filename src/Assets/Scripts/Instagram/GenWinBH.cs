/*
 * Each Toggle flips a flag and sets every direct child's active state to match it.
 */
using UnityEngine;

public class GenWinBH : MonoBehaviour {

	bool b_Shown=false;

	public void Toggle () {
		b_Shown = !b_Shown;
		foreach (Transform t in transform) {
			t.gameObject.SetActive(b_Shown);
		}
	}
}
