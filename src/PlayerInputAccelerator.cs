/*
 * Turns device tilt into signed axis values in [-1,1]. The reading is optionally rotated by a
 * calibration quaternion, divided by a sensitivity-scaled maximum, clamped and squared, so small
 * tilts give fine control. Draw does nothing, so no indicator is rendered. The target rectangle
 * set in the constructor is kept for callers.
 */
using UnityEngine;

public class PlayerInputAccelerator : PlayerInputSimpleDraw {

  private const float MAX_X_AXIS_ACCELERATION = 0.27f;

  private Texture2D m_bgTex;
  private Texture2D m_dotTex;
  private bool m_useCalibration = false;
  private Quaternion m_calibration = Quaternion.identity;
  private float m_sensivity = 1f;

  public PlayerInputAccelerator(Rect targetRect) {
    m_targetRect = targetRect;
    m_bgTexPath = "Textures/AccelerationCircle";
    m_dotTexPath = "Textures/AccelerationDot";
    // The texture paths and dot scale are read by the base class's Draw, which this class
    // overrides with an empty body.
    m_dotScaling = 0.1f;
  }

  public Quaternion Calibration {
    set {
      // Assigning identity turns rotation off but leaves the previous quaternion in place, so the
      // getter then still returns the old value.
      if (value != Quaternion.identity) {
        m_calibration = value;
        m_useCalibration = true;
      } else {
        m_useCalibration = false;
      }
    }
    get {
      return m_calibration;
    }
  }

  public float Sensivity {
    set {
      // Out-of-range values are logged but still clamped and applied.
      float clampedValue = Mathf.Clamp01(value);
      if (value != clampedValue) {
        Debug.LogError("PlayerInputAccelerator: Sensivity: value must be inside [0,1]!");
      }
      // The setting maps to a divisor factor: 0 gives 2, 0.5 gives 1 and 1 gives 0.5. Higher
      // settings need less tilt for full output.
      if (clampedValue >= 0.5f) {
        m_sensivity = 1.5f - clampedValue;
      } else {
        m_sensivity = 2f - 2f * clampedValue;
      }
    }
  }

  #region PlayerInputDevice implementation

  override public float AxisX {
    get {
      Vector3 accelerometer = Input.acceleration;
      if (m_useCalibration) {
        accelerometer = m_calibration * accelerometer;
      }
      
      // jaki procent prędkości maksymalnej
      float axis = Mathf.Clamp01(Mathf.Abs(accelerometer.x) / (MAX_X_AXIS_ACCELERATION * m_sensivity));

      // potęgowanie
      axis *= axis;

      // zachowanie znaku
      return axis * Mathf.Sign(accelerometer.x);
    }
  }
  override public float AxisY {
    get {
      Vector3 accelerometer = Input.acceleration;
      if (m_useCalibration) {
        accelerometer = m_calibration * accelerometer;
      }
      
      // jaki procent prędkości maksymalnej
      float axis = Mathf.Clamp01(Mathf.Abs(accelerometer.y) / (MAX_X_AXIS_ACCELERATION * m_sensivity));

      // potęgowanie
      axis *= axis;

      // zachowanie znaku
      return axis * Mathf.Sign(accelerometer.y);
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
    }
  }

  override public void Draw() {
  }

  #endregion
}
