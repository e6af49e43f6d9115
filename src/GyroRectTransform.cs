/*
 * Turns on the device gyroscope at start when the hardware supports it and records whether that
 * succeeded. Update branches on that flag and on editor mode.
 */
using UnityEngine;

public class GyroRectTransform : MonoBehaviour {
  public float strength;

  private Gyroscope m_gyroscope;
  private bool m_gyroSupported;

  void Start () {
    m_gyroSupported = enableGyroscope ();
  }

  void Update () {
    if (m_gyroSupported) {
    }
    else if (Application.isEditor) {
    }
  }

  private bool enableGyroscope () {
    if (SystemInfo.supportsGyroscope) {
      m_gyroscope = Input.gyro;
      m_gyroscope.enabled = true;

      return true;
    }

    return false;
  }
}
