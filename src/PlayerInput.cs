/*
 * Merges keyboard keys, on-screen touch buttons and a touch joystick or tilt device into one set
 * of directional, jump and slide queries. The button rectangles and the joystick device are built
 * on first access from the screen size and the saved "JoyPos", "JoySize" and "AccSensivity"
 * preferences, then cached until Reset clears them. The directional getters read the cached
 * device's axes against dead zones. The magnitude getters return 1 for key input and the joystick
 * magnitude otherwise.
 */
using UnityEngine;

public static class PlayerInput {

  /// <summary>
  /// The X dead zone is smaller than the Y one, so the horizontal axis reacts to smaller
  /// deflections.
  /// </summary>
  private const float X_AXIS_JOYSTICK_DEADZONE = 0.075f;
  private const float Y_AXIS_JOYSTICK_DEADZONE = 0.125f;

  private static Rect s_jumpBtnRect;
  private static Rect s_slideBtnRect;
  private static Rect s_joystickOriginalRect;

  /// <summary>
  /// Built lazily by the Joystick getter. It holds either a touch joystick or an accelerometer
  /// device, depending on the control mode.
  /// </summary>
  private static PlayerInputSimpleDraw s_joystick = null;


  #region PLAYER INPUT DEVICES
  public static Rect JumpBtnRect {
    get {
      // A zero width means the rectangle is not built yet. It is then built once and reused until
      // Reset.
      if (s_jumpBtnRect.width == 0f) {
        // The button side is 28.5% of screen height, capped at 140: a 480-pixel-high screen gives
        // 136.8.
        float jumpBtnSize = Mathf.Min(140f, Screen.height * 0.285f);
        if (GUIMainMenu.IsButtonControls) {
          // With JoyPos 1 (the default), the jump button goes in the bottom-right corner with a
          // 10-pixel margin. Any other value puts it bottom-left.
          if (PlayerPrefs.GetInt("JoyPos", 1) == 1)
            s_jumpBtnRect = new Rect(Screen.width - jumpBtnSize - 10f, Screen.height - jumpBtnSize - 10f, jumpBtnSize, jumpBtnSize);
          else
            s_jumpBtnRect = new Rect(10f, Screen.height - jumpBtnSize - 10f, jumpBtnSize, jumpBtnSize);
        } else {
          // Without button controls, the button sits on the right edge, 60% of the way down the
          // free vertical space.
          s_jumpBtnRect = new Rect(Screen.width - jumpBtnSize - 10f, (Screen.height - jumpBtnSize) * 0.6f, jumpBtnSize, jumpBtnSize);
        }
      }

      return s_jumpBtnRect;
    }
  }

  public static Rect SlideBtnRect {
    get {
      if (s_slideBtnRect.width == 0f) {
        float slideBtnSize = Mathf.Min(140f, Screen.height * 0.285f);
        if (GUIMainMenu.IsButtonControls) {
          // In button mode the slide button is stacked above the jump position, two button heights
          // plus 10% of screen height up from the bottom.
          float slideBtnPos = Screen.height * 0.1f;
          if (PlayerPrefs.GetInt("JoyPos", 1) == 1)
            s_slideBtnRect = new Rect(Screen.width - slideBtnSize - 10f, Screen.height - (2f * slideBtnSize) - slideBtnPos, slideBtnSize, slideBtnSize);
          else
            s_slideBtnRect = new Rect(10f, Screen.height - (2f * slideBtnSize) - slideBtnPos, slideBtnSize, slideBtnSize);
        } else {
          s_slideBtnRect = new Rect(10f, (Screen.height - slideBtnSize) * 0.6f, slideBtnSize, slideBtnSize);
        }
      }

      return s_slideBtnRect;
    }
  }

  /// <summary>
  /// Stays an empty rectangle until the Joystick getter has run at least once.
  /// </summary>
  public static Rect JoystickOriginalRect {
    get {
      return s_joystickOriginalRect;
    }
  }

  public static PlayerInputSimpleDraw Joystick {
    get {
			if (s_joystick == null) {
				// A JoySize of 0.5 adds nothing. A value of 1 adds 10% of screen width, and 0
				// subtracts it.
				float sizeOffsetDueToSettings = (PlayerPrefs.GetFloat("JoySize", 0.5f) - 0.5f) * 2f * (Screen.width * 0.1f);
				// On a 1000-pixel-wide screen the base size is min(256, 210) = 210. With JoySize 1
				// it becomes 310.
				float joystickSize = Mathf.Min(256, Screen.width * 0.21f) + sizeOffsetDueToSettings;
				if (GUIMainMenu.IsButtonControls) {
					float moveBtnSize = Screen.width * 0.27f + sizeOffsetDueToSettings;
					// With JoyPos 1 the joystick goes bottom-left, opposite the jump button,
					// right-aligned inside a move area of 27% of screen width. Other values mirror
					// it to the bottom-right.
					if (PlayerPrefs.GetInt("JoyPos", 1) == 1)
						s_joystickOriginalRect = new Rect(10 + (moveBtnSize - joystickSize), Screen.height - moveBtnSize - 10f, joystickSize, joystickSize);
					else
						s_joystickOriginalRect = new Rect(Screen.width - moveBtnSize - 10, Screen.height - moveBtnSize - 10f, joystickSize, joystickSize);

					s_joystick = new PlayerInputJoystick(s_joystickOriginalRect);
				} else {
					// In tilt mode the rectangle is only an indicator at 70% size in the top-right
					// corner.
					s_joystickOriginalRect = new Rect(Screen.width - joystickSize * 0.7f - 5f, 5f,
																						joystickSize * 0.7f, joystickSize * 0.7f);
					PlayerInputAccelerator accelerator = new PlayerInputAccelerator(s_joystickOriginalRect);
					accelerator.Sensivity = PlayerPrefs.GetFloat("AccSensivity", 0.5f);
					s_joystick = accelerator;
				}
      }
      return s_joystick;
    }
  }

  #endregion PLAYER INPUT DEVICES

  /// <summary>
  /// Clears every cached device and rectangle, so the next access rebuilds them from the current
  /// screen and preferences. JoystickOriginalRect keeps its old value until Joystick is read again.
  /// </summary>
  public static void Reset() {
    s_joystick = null;
    s_slideBtnRect = new Rect();
    s_jumpBtnRect = new Rect();
  }

  public static bool IsJump {
    get {
      return Input.GetKey(KeyCode.Space) || IsTouchInArea(JumpBtnRect);
    }
  }

  public static bool IsUp {
    get {
      // Reading Joystick here creates the device if it does not exist yet, so these getters depend
      // on the same preferences.
      return Input.GetKey(KeyCode.UpArrow) ||
							Input.GetKey(KeyCode.W) ||
							Input.GetKey(KeyCode.Keypad8) ||
							Joystick.AxisY > Y_AXIS_JOYSTICK_DEADZONE;
    }
  }

  public static bool IsDown {
    get {
      return Input.GetKey(KeyCode.DownArrow) ||
							Input.GetKey(KeyCode.S) ||
							Input.GetKey(KeyCode.Keypad2) ||
							Joystick.AxisY < -Y_AXIS_JOYSTICK_DEADZONE;
    }
  }

  public static bool IsLeft {
    get {
      return Input.GetKey(KeyCode.LeftArrow) ||
							Input.GetKey(KeyCode.A) ||
							Input.GetKey(KeyCode.Keypad4) ||
							Joystick.AxisX < -X_AXIS_JOYSTICK_DEADZONE;
    }
  }

  public static bool IsRight {
    get {
      return Input.GetKey(KeyCode.RightArrow) ||
							Input.GetKey(KeyCode.D) ||
							Input.GetKey(KeyCode.Keypad6) ||
							Joystick.AxisX > X_AXIS_JOYSTICK_DEADZONE;
    }
  }

  public static bool IsSlide {
    get {
      return Input.GetKey(KeyCode.LeftControl) ||
							Input.GetKey(KeyCode.RightControl) ||
							Input.GetKey(KeyCode.LeftApple) ||
							Input.GetKey(KeyCode.RightApple) ||
							IsTouchInArea(SlideBtnRect);
    }
  }

  public static float XAxisABS {
    get {
      if (IsLeft || IsRight) {
        float joystickXAxis = Mathf.Abs(Joystick.AxisX);
        // A key held while the stick is inside the dead zone gives full speed 1. A joystick at
        // -0.6 gives 0.6.
        return joystickXAxis > X_AXIS_JOYSTICK_DEADZONE ? joystickXAxis : 1;
      }
      return 0;
    }
  }

  public static float YAxisABS {
    get {
      if (IsUp || IsDown) {
        float joystickYAxis = Mathf.Abs(Joystick.AxisY);
        return joystickYAxis > Y_AXIS_JOYSTICK_DEADZONE ? joystickYAxis : 1;
      }
      return 0;
    }
  }

  public static bool IsTouchInArea(Rect area) {
    for (int i = 0; i < Input.touchCount; ++i) {
      Touch touch = Input.GetTouch(i);
      // Touch positions count from the bottom of the screen and GUI rectangles from the top, so y
      // is flipped before testing.
      Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
      if (area.Contains(touchPos)) {
        return true;
      }
    }
    return false;
  }
}
