/*
 * Abstract source of two axis values read as stick deflection.
 */
using UnityEngine;

public abstract class PlayerInputDevice {
  abstract public float AxisX {
    get;
  }

  abstract public float AxisY {
    get;
  }
}
