// Stand-in for the FingerGestures library: the fingers down now (the host adds and removes them)
// and the event that its detectors send as OnFingerDown / OnFingerUp.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    public class Finger
    {
        public Vector2 Position;
    }

    public static readonly List<Finger> Touches = new List<Finger>();

    public static Finger GetFinger(int index) => index < Touches.Count ? Touches[index] : null;
}

public class FingerEvent
{
    public Vector2 Position;
}
