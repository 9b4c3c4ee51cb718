/*
 * Draws a full-screen modal prompt asking the player to rate the game, with three buttons in one
 * row. "Rate" calls the platform rating hook and leaves the prompt showing. "Remind me later"
 * removes this component. "No, thanks" also stores a DontRate preference of 1. The static flag
 * records that the prompt was drawn at least once.
 */
using UnityEngine;

public class GUIRate : MonoBehaviour {

	void OnGUI() {
		CalledInThisGame = true;
		GUI.skin = (GUISkin)Resources.Load("FBGUISkinMobile");
		GUI.depth = -999;
		GUI.color = Color.black;
		// The black backdrop reaches 5 pixels past every screen edge so none of the scene shows
		// around it.
		GUI.Box(new Rect(-5, -5, Screen.width + 10, Screen.height + 10), string.Empty);
		GUI.color = Color.white;
		
		// Each row is 18% of the screen height, so three rows fit within the 60%-high panel.
		float h = Screen.height * 0.18f;
		Rect rect = new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);
		GUI.Box(rect, string.Empty);
		GUI.Box(rect, string.Empty);
		GUILayout.BeginArea(rect);
		GUILayout.Label("Rate This Game", "TutorialHeader", GUILayout.Height(h));
		GUILayout.Label("If you like the game please rate it =)", "TutorialHeader", GUILayout.Height(h));
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Rate", GUILayout.Height(h))) {
			UtilityPlatform.RateBtn();
		}
		if (GUILayout.Button("Remind me later", GUILayout.Height(h))) {
			Destroy(this);
		}
		if (GUILayout.Button("No, thanks", GUILayout.Height(h))) {
			PlayerPrefs.SetInt("DontRate", 1);
			Destroy(this);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();

	}
	
	public static bool CalledInThisGame = false;
}
