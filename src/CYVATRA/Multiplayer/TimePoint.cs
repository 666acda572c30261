/*
 * One sample of a recorded path: the position converted to a SerializedVector2 and the recording
 * time at which it was taken.
 */
using System;
using UnityEngine;

namespace CYVATRA.Multiplayer
{
  [Serializable]
  public struct TimePoint
  {
    [SerializeField]
    public elbeRo.Serialization.SerializedVector2 position;
    [SerializeField]
    public float time;

    public TimePoint(Vector3 position, float time)
    {
      this.position = (elbeRo.Serialization.SerializedVector2) position;
      this.time = time;
    }
  }
}
