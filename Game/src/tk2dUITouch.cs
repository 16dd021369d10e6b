/*
 * Value type holding one touch sample, either copied from a Unity Touch or filled from explicit
 * values for other pointers. Its properties are only set in the constructors.
 */
using UnityEngine;

public struct tk2dUITouch
{
  public const int MOUSE_POINTER_FINGER_ID = 9999;

  /// <summary>
  /// Chaining to this() zero-initializes the struct so the auto-property setters may be called
  /// inside the constructor.
  /// </summary>
  public tk2dUITouch(TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
    : this()
  {
    this.phase = _phase;
    this.fingerId = _fingerId;
    this.position = _position;
    this.deltaPosition = _deltaPosition;
    this.deltaTime = _deltaTime;
  }

  public tk2dUITouch(Touch touch)
    : this()
  {
    this.phase = touch.phase;
    this.fingerId = touch.fingerId;
    this.position = touch.position;
    this.deltaPosition = touch.deltaPosition;
    this.deltaTime = touch.deltaTime;
  }

  public TouchPhase phase { get; private set; }
  public int fingerId { get; private set; }
  public Vector2 position { get; private set; }
  public Vector2 deltaPosition { get; private set; }
  public float deltaTime { get; private set; }

  public override string ToString()
  {
    return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
  }
}
