/*
 * Turns one finger's drag into a per-call look delta. TouchStart latches the first touch that just
 * began, GetTouchDelta follows that finger while it moves or rests, and TouchEnd releases it. Init
 * must run first to set sensitivity and the aspect ratio.
 */
using System;
using UnityEngine;

[Serializable]
public class ToucheInputDelta
{
  public bool isTouch = false;
  public RectTransform mainCanvas;

  private float mouseSensity;
  private Vector2 lastPosition;
  private int touchId = -1;
  private float divs = 1;

  public void Init(float relativeMouseSencity = 200)
  {
    divs = (float)Screen.height / (float)Screen.width;
    mouseSensity = relativeMouseSencity / mainCanvas.sizeDelta.x;
  }

  public void TouchStart()
  {
    if (isTouch)
    {
      return;
    }
    isTouch = true;
    
    touchId = -1;
    foreach (Touch touch in Input.touches)
    {
      if (touch.phase == TouchPhase.Began)
      {
        touchId = touch.fingerId;
        lastPosition = touch.position;
        break;
      }
    }
  }

  public void TouchEnd()
  {
    isTouch = false;
    touchId = -1;
  }

  private static Vector2 Zero = Vector2.zero;
  
  public Vector2 GetTouchDelta()
  {
    if (!isTouch)
    {
      return Zero;
    }

    Vector2 delta = Zero;
    foreach (Touch touch in Input.touches)
    {
      if (touch.fingerId == touchId)
      {
        if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
          delta = GetDelta(touch.position);
          break;
        }
      }
    }

    return delta;
  }

  private Vector2 GetDelta(Vector2 newPos)
  {
    Vector2 delta = newPos - lastPosition;

    // x is scaled by sensitivity over canvas width, and y also by screen height over width.
    // lastPosition advances, so each call reports only the movement since the previous call.
    delta *= mouseSensity;

    lastPosition = newPos;
    delta.y *= divs;
    return delta;
  }
}
