/*
 * Draws a modal exit dialog over a black full-screen box on every GUI pass until the player quits
 * or returns to the game. After a finished level, a coin flip made once in Start chooses between
 * an ad image with a store button and a rate prompt with a Rate button. Otherwise only the exit
 * question appears. Exit starts a coroutine that waits ten end-of-frame steps before quitting, and
 * Back To Game destroys this component.
 */
using System.Collections;
using UnityEngine;

public class GUIExit : MonoBehaviour
{
    private bool m_isMadFBAd;

    /// <summary>
    /// Static and read on each GUI pass, so a change takes effect while the dialog is open.
    /// </summary>
    public static bool LevelWasFinished;

	private void Start()
	{		
		m_isMadFBAd = Random.value > 0.5f;
	}

    private void OnGUI()
    {
        // The skin is reloaded via Resources.Load on every GUI event; the named styles used below
        // are looked up in it.
        GUI.skin = (GUISkin)Resources.Load("FBGUISkinMobile");

        GUI.depth = -999;

        GUI.color = Color.black;
        GUI.Box(new Rect(-5, -5, Screen.width + 10, Screen.height + 10), string.Empty);
        GUI.color = Color.white;
		
		float storeBtnHeight;
		// Rows are shorter after a finished level because that layout stacks more rows, e.g. on a
		// 1000 px screen they are 180 px instead of 270 px.
		if(LevelWasFinished)
		{
			storeBtnHeight = Screen.height * 0.18f;
		}
		else
		{
			storeBtnHeight = Screen.height * 0.27f;
		}
				

        Rect areaRect = new Rect(Screen.width * 0.2f, Screen.height * 0.2f, Screen.width * 0.6f, Screen.height * 0.6f);

        GUI.Box(areaRect, string.Empty);
		
        GUI.Box(areaRect, string.Empty);
		
        GUILayout.BeginArea(areaRect);		

        if (LevelWasFinished && m_isMadFBAd)
        {
			GUILayout.Label("Want to try Mad Alrotiaing\nthe follow up game of Alrotia The Game?", "TutorialHeader", GUILayout.Height(storeBtnHeight));
			
            float btnWidth = GUI.skin.GetStyle("MadAlrotiaingAdBtn").normal.background.width;
            float btnHeight = GUI.skin.GetStyle("MadAlrotiaingAdBtn").normal.background.height;

            // Scales the image to the area width while keeping its aspect, e.g. a 512x256 image in
            // a 600 px area gets 300 px; a taller one is scaled down to 1.5 button heights, so the
            // buttons below keep at least half of theirs.
            float btnRealHeight = Mathf.Min(btnHeight * (areaRect.width / btnWidth), storeBtnHeight * 1.5f);
			
			bool isStoreBtnPressed = GUILayout.Button(string.Empty, "MadAlrotiaingAdBtn", GUILayout.Height(btnRealHeight), GUILayout.Width(btnWidth * (btnRealHeight / btnHeight)));
			
			// Takes the image's extra height out of the button row, e.g. 144 px rows with a 200 px
			// image leave 88 px buttons.
			if(btnRealHeight > storeBtnHeight)
			{
				storeBtnHeight = storeBtnHeight - (btnRealHeight - storeBtnHeight);
			}	
			
			//Start get now for free button
			GUILayout.BeginHorizontal();
				GUI.color = Color.green;
				// The ad image button and this text button lead to the same call.
				if (GUILayout.Button("Get It Now\nFor Free!", GUILayout.Height(storeBtnHeight)) || isStoreBtnPressed)
				{
					UtilityPlatform.GetMadFreebordingBtn();
				}
				GUI.color = Color.white;			
		}
		else
		{
            GUILayout.Label("EXIT GAME?", "TutorialHeader", GUILayout.Height(storeBtnHeight));
			
            if (LevelWasFinished)
            {
                GUILayout.Label("If you like the game please rate it =)", "TutorialHeader", GUILayout.Height(storeBtnHeight));
            }
			
            // Both branches open a horizontal group, so the shared Exit and Back To Game buttons
            // below join the same row, closed by the single EndHorizontal.
            GUILayout.BeginHorizontal();

            if (LevelWasFinished && GUILayout.Button("Rate", GUILayout.Height(storeBtnHeight)))
            {
                UtilityPlatform.RateBtn();
            }
		}
		
        if (GUILayout.Button("Exit", GUILayout.Height(storeBtnHeight)))
        {
            // The dialog keeps drawing during the wait, and each further Exit press starts another
            // coroutine.
            StartCoroutine(Quit());
        }

        if (GUILayout.Button("Back To Game", GUILayout.Height(storeBtnHeight)))
        {
            // Destroys only this component, not its game object, which stops OnGUI and removes the
            // dialog.
            Destroy(this);
        }

        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    private IEnumerator Quit()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

        Application.Quit();
    }

    static GUIExit()
    {

    }
}
