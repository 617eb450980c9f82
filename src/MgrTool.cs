using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Small timing helpers. It lives on an object of the current scene, so a delay still waiting when
/// the scene unloads never runs.
/// </summary>
public class MgrTool : MonoBehaviour
{
    const float ShakeTime = 0.3f;
    const float ShakeAngle = 8f;

    public void YieldMethod(float seconds, Action action)
    {
        StartCoroutine(Delay(seconds, action));
    }

    IEnumerator Delay(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    /// <summary>
    /// A short shake of the object about z; x is how far it also swings sideways.
    /// </summary>
    public void TweenShake(GameObject go, float x)
    {
        StartCoroutine(Shake(go.transform, x));
    }

    /// <summary>
    /// Adds the swing on top of whatever else moves the object (UnderLandTool flies it off while it
    /// shakes), so only the swing is taken away again.
    /// </summary>
    IEnumerator Shake(Transform t, float x)
    {
        float last = 0;
        for (float time = 0; time < ShakeTime && t != null; time += Time.deltaTime)
        {
            float side = Mathf.Sin(time / ShakeTime * Mathf.PI * 4) * (1 - time / ShakeTime);
            Swing(t, side - last, x);
            last = side;
            yield return null;
        }
        if (t != null)
            Swing(t, -last, x);
    }

    static void Swing(Transform t, float side, float x)
    {
        t.localRotation = t.localRotation * Quaternion.Euler(0, 0, side * ShakeAngle);
        t.localPosition += new Vector3(side * x, 0, 0);
    }
}
