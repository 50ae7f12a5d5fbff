using UnityEngine;

public class TabPauseSetter : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// With this off the game pauses while its window is not focused.
		Application.runInBackground = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
