/*
 * Adds a click handler that lengthens the duration of the object's TweenRotation step by step,
 * from 1 up to a cap of 6. Each click starts its own loop, and that loop restarts from 1.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 风扇旋转效果
/// </summary>
public class AirFanRotate : MonoBehaviour
{
    TweenRotation AirTR;
    void Start()
    {
        AirTR =GetComponent<TweenRotation>();
    }
    void OnClick()
    {
        StartCoroutine(DurationBeBack());
    }
    IEnumerator DurationBeBack()
    {
        float time = 1;
        while (true) {
            // Grows by one physics step per fixed update; with a fixedDeltaTime of 0.02 it takes
            // about 250 steps to reach 6.
            time += Time.fixedDeltaTime;
            AirTR.duration = time;
            if (time >= 6)
            {
                time = 6;
                break;
            }
            yield return new WaitForFixedUpdate();
        }
    }
}
