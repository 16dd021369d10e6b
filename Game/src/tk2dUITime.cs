using UnityEngine;

/// <summary>
/// Time utility class.
/// Unity's pause sets the time scale to 0, which has the side effect
/// of making sprite animations not update.
/// </summary>
public static class tk2dUITime {
  public static float deltaTime {
    get { return _deltaTime; }
  }

  private static float _deltaTime = 1.0f/60.0f;

  private static double lastRealTime = 0;

  public static void Init() {
    lastRealTime = Time.realtimeSinceStartup;
    _deltaTime = Time.maximumDeltaTime;
  }

  public static void Update() {
    float t = Time.realtimeSinceStartup;
    // A scale below 0.001 counts as paused, so use real elapsed time, capped at 1/15 s.
    if (Time.timeScale < 0.001f) {
      _deltaTime = Mathf.Min(1.0f/15.0f, (float)(t - lastRealTime));
    }
    else {
      // Undoes scaling: a delta of 0.008 at scale 0.5 gives 0.016.
      _deltaTime = Time.deltaTime / Time.timeScale;
    }
    lastRealTime = t;
  }
}
