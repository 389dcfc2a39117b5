/*
 * Tracks a pressed flag and logs only on state changes, so repeated press or release calls do
 * nothing.
 */
using UnityEngine;

public class LevelBTNBH : MonoBehaviour {
	
	public bool b_On = false;

	public void OnPress () {
		if (!b_On) {
			b_On = true;
			Debug.Log("cl");
		}
	}
	public void OnRelease () {
		if (b_On) {
			b_On = false;
			Debug.Log("rel");
		}
	}

}
