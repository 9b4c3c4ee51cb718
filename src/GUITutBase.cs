/*
 * Base for modal tutorial windows that nearly freeze game time and switch off the player's gravity
 * while shown. Each OnGUI pass draws the window and its header. Pressing Continue or Return starts
 * a 0.2-second fade, measured in real time, after which time scale returns to 1 and the object is
 * destroyed. Destruction restores the player's gravity. Subclasses override OnGUI, call the base,
 * and read m_isClosing and m_tutRect.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class GUITutBase : MonoBehaviour {
	
	public AudioClip SoundButtonClick;
	public AudioClip SoundButtonOver;

    protected Rect m_tutRect;
	protected string m_header = string.Empty;

	private const float FADE_TIME = 0.2f;
	private GameObject m_player;
    protected bool m_isClosing = false;
    protected float m_fadeStartTime;

	private void Start()
	{
		if (SoundButtonClick == null || SoundButtonOver == null) {
			Debug.LogError("GUITutBase: sounds are not set properly!");
		}
		// The time scale is tiny but not zero; the fade below uses realtimeSinceStartup, so it
		// still advances.
		Time.timeScale = 0.000000001f;
		m_player = GameObject.FindWithTag("Player");
		m_player.rigidbody.useGravity = false;
	}

	protected virtual void OnGUI()
	{	
		if (m_isClosing) {
			GUI.enabled = false;
			// Alpha falls linearly from 1 to 0 over FADE_TIME; for example, 0.1 s after closing
			// starts, f = 1 - 0.1/0.2 = 0.5.
			float f = 1f - (Time.realtimeSinceStartup - m_fadeStartTime) / FADE_TIME;
			GUI.color = new Color(1f, 1f, 1f, f);
			if (m_fadeStartTime + FADE_TIME <= Time.realtimeSinceStartup) {
				Time.timeScale = 1f;
                Destroy(this.gameObject);
            }
		}

        m_tutRect.xMin = Screen.width * .15f;
        m_tutRect.yMin = Screen.height * .15f;
        m_tutRect.width = Screen.width * .7f;
        m_tutRect.height = Screen.height * .7f;

		GUI.skin = (GUISkin)Resources.Load("FBGUISkinMobile");
		bool b = UtilityGUI.ShowWindow(m_tutRect, 40, "Continue", SoundButtonClick, SoundButtonOver, audio);
		Rect r = new Rect(m_tutRect.xMin, m_tutRect.yMin, m_tutRect.width, 30);
		GUI.Label(r, m_header, "TutorialHeader");
		if (!m_isClosing && Input.GetKeyUp(KeyCode.Return)) {
			audio.PlayOneShot(SoundButtonClick);
		}
		// The |= latches closing, so once it is set, later frames without input keep fading.
		m_isClosing |= b || Input.GetKeyUp(KeyCode.Return);
		if (!m_isClosing) {
			// Until closing begins, the fade start keeps tracking the current real time, so the
			// fade counts from the frame of the close.
			m_fadeStartTime = Time.realtimeSinceStartup;
		}
	}

	private void OnDestroy()
	{
		if (m_player != null) {
			m_player.rigidbody.useGravity = true;
		}
	}
}
