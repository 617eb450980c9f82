/*
 * Copies AnotherWhell's local rotation onto this object every physics step.
 */
using UnityEngine;

public class CloserLidiWheel : MonoBehaviour {

    public Transform AnotherWhell;

    void FixedUpdate() {
        transform.localEulerAngles = AnotherWhell.localEulerAngles;
    }
}
