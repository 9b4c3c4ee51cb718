/*
 * Calibration tutorial shown at level start, kept only when tilt input drives the player. Awake
 * clears the tilt calibration and gives the joystick a square target area. Each GUI pass draws a
 * sensitivity slider under that area and stores changes in PlayerPrefs. While closing, the current
 * device tilt becomes the neutral orientation.
 */
using UnityEngine;

public class GUITutMobileTiltControlLevelStart : GUITutBase {

	private const float LINE_SIZE = 25f;

	protected void Awake ()
	{
		if (!(PlayerInput.Joystick is PlayerInputAccelerator)) {
			Destroy(gameObject);
			return;
		}
		((PlayerInputAccelerator)PlayerInput.Joystick).Calibration = Quaternion.identity;
		m_header = "CONTINUE WHEN READY";
	
		// This makes a square 0.3 of the screen height on each side, centred horizontally; at
		// 1920x1080 that is x=798, y=216 and size 324.
		Rect r = new Rect(0.5f * Screen.width - 0.15f * Screen.height, 
		                  0.2f * Screen.height, 
		                  0.3f * Screen.height, 
		                  0.3f * Screen.height);
		PlayerInput.Joystick.TargetRect = r;
	}
	
	protected override void OnGUI ()
	{
		base.OnGUI();
		// The base disables the GUI while closing; turning it back on keeps this frame's controls
		// active during the fade.
		GUI.enabled = true;
		Rect r = new Rect(m_tutRect.xMin, m_tutRect.yMin, m_tutRect.width, 30);
		GUI.Label(r, m_header, "TutorialHeader");
		
		float h = Mathf.Min(64, Screen.height * .05f);
		Rect sliderPosition;
		sliderPosition = new Rect(PlayerInput.Joystick.TargetRect.xMin, 
		                          PlayerInput.Joystick.TargetRect.yMax + 10, 
		                          PlayerInput.Joystick.TargetRect.width, h);
		float oldValue = PlayerPrefs.GetFloat("AccSensivity", 0.5f);
		float newValue = GUI.HorizontalSlider(sliderPosition, oldValue, 0f, 1f);
		// Preferences are written only when the slider actually moves, not on every GUI pass.
		if (oldValue != newValue) {
			PlayerPrefs.SetFloat("AccSensivity", newValue);
			PlayerPrefs.Save();
		}
		GUI.Label(new Rect(sliderPosition.xMin, sliderPosition.yMin - LINE_SIZE + 6, 60, 26), "Sensivity", "ToggleLabelCtrl");
		
		// This runs on every fading frame until destruction, so the calibration keeps following
		// the device. It rotates the current acceleration direction onto Vector3.back, and the
		// target area is then emptied.
		if (m_isClosing) {
			m_isClosing = true;
			PlayerInput.Reset();
			((PlayerInputAccelerator)PlayerInput.Joystick).Calibration = Quaternion.FromToRotation(Input.acceleration.normalized, Vector3.back);
			PlayerInput.Joystick.TargetRect = new Rect();
        }
	}
}
