using UnityEngine;

/// <summary>
/// Start and Update are empty, so this behaviour has no effect.
/// </summary>
public class DataStructs : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
