using UnityEngine;

/// <summary>
/// GUI Component which is telling
/// a player that he unlocked new level.
/// This component is added by GUILevel object
/// when level is finished. That way GUI is always disabled
/// and doesn't blocks a camera.
/// </summary>
public class GUILevelUnlocked : MonoBehaviour {



	void OnGUI(){

        GUI.skin = (GUISkin)Resources.Load("FBGUISkinMobile");

        // Negative depth draws this dialog on top of GUILevel's GUI.
        GUI.depth = -99;

        float space = Screen.height * 0.18f;

        Rect destRect = new Rect(
            Screen.width * 0.3f, Screen.height * 0.3f,
            Screen.width * 0.4f, Screen.height * 0.4f
        );



        GUI.Box(destRect, string.Empty);

        // Drawn twice so the translucent box looks more opaque.
        GUI.Box(destRect, string.Empty);

        GUILayout.BeginArea(destRect);
        GUILayout.Label(
            "New Level Unlocked!", "TutorialHeader", GUILayout.Height(space)
        );
        if (GUILayout.Button("OK", GUILayout.Height(space))) {
            // Removing this component closes the dialog; EndLevel can then add it again.
            Object.Destroy(this);
        }
        GUILayout.EndArea();
    }
}
