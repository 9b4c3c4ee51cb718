/*
 * Maps touches on an on-screen square pad to axes in [-1,1], with center 0 and edges ±1. Each axis
 * getter refreshes touch state at most once per frame. A finger that starts inside the pad, or
 * inside a margin 15% wider on each side, is tracked by its finger ID. While it stays outside the
 * pad its direction is scaled so the larger component is 1.
 */
using UnityEngine;

public class PlayerInputJoystick : PlayerInputSimpleDraw {
  private Texture2D m_bgTex;
  private Texture2D m_stick;
  private float m_axisX;
  private float m_axisY;
  private Rect m_oversizeRect;

  private int m_lastUpdateFrame = -1;
  private int m_touchID = -1;

  public PlayerInputJoystick(Rect targetRect) {
    TargetRect = targetRect;
    m_bgTexPath = "Textures/ArrowPad";
    m_dotTexPath = "Textures/Joystick";
    m_dotScaling = 0.38f;
  }

  #region PlayerInputDevice implementation

  override public float AxisX {
    get {
      updateTouches();
      return m_axisX;
    }
  }

  override public float AxisY {
    get {
      updateTouches();
      // Screen y grows downward, so the value is negated to make up positive.
      return -m_axisY;
    }
  }

  #endregion

  #region PlayerInputSimpleDraw implementation

  override public Rect TargetRect {
    get {
      return m_targetRect;
    }
    set {
      m_targetRect = value;
      // The capture margin extends 15% of the pad size beyond each edge. Changing the rectangle
      // drops any tracked finger.
      m_oversizeRect = new Rect(m_targetRect);
      m_oversizeRect.xMin -= m_targetRect.width * 0.15f;
      m_oversizeRect.xMax += m_targetRect.width * 0.15f;
      m_oversizeRect.yMin -= m_targetRect.height * 0.15f;
      m_oversizeRect.yMax += m_targetRect.height * 0.15f;
      m_touchID = -1;
    }
  }

  #endregion

  void updateTouches() {
    // Several reads in one frame share one scan, so AxisX and AxisY come from the same touch.
    if (m_lastUpdateFrame != Time.frameCount) {
      m_lastUpdateFrame = Time.frameCount;
      for (int i = 0; i < Input.touchCount; ++i) {
        Touch touch = Input.GetTouch(i);
        Vector2 touchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
        if (m_targetRect.Contains(touchPos)) {
          // A touch at the pad's left edge gives -1 and one at its center gives 0. The first touch
          // found inside the pad wins and becomes the tracked finger.
          m_axisX = ((touchPos.x - m_targetRect.xMin) / m_targetRect.width - 0.5f) * 2;
          m_axisY = ((touchPos.y - m_targetRect.yMin) / m_targetRect.height - 0.5f) * 2;
          m_touchID = touch.fingerId;
          return;
        } else if (touch.fingerId == m_touchID) {
          m_axisX = ((touchPos.x - m_targetRect.xMin) / m_targetRect.width - 0.5f) * 2;
          m_axisY = ((touchPos.y - m_targetRect.yMin) / m_targetRect.height - 0.5f) * 2;

          // A tracked finger dragged out to (1.5, 0.5) becomes (1, 0.333).
          float axisMax = Mathf.Max(Mathf.Abs(m_axisX), Mathf.Abs(m_axisY));
          m_axisX /= axisMax;
          m_axisY /= axisMax;

          return;
        } else if (m_oversizeRect.Contains(touchPos)) {
          // A touch in the margin only captures the finger. The axes keep their previous values
          // until the finger is inside or is tracked outside.
          m_touchID = touch.fingerId;
          return;
        }
      }
      // Reached only when no touch matched, which releases the tracked finger and centers the
      // stick.
      m_axisX = 0;
      m_axisY = 0;
      m_touchID = -1;
    }
  }
}
