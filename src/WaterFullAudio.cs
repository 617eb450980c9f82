/*
 * Plays the looping water_fall_loop sound when the renderer becomes visible and stops the returned
 * source when it becomes invisible.
 */
using UnityEngine;
/// <summary>
/// 瀑布循环音效
/// </summary>
public class WaterFullAudio : MonoBehaviour
{
    AudioSource Au;
    void OnBecameVisible()
    {
        Au= App.MgrAudio.Play("water_fall_loop", true, 1, 1);
    }
    void OnBecameInvisible()
    {
        if (Au != null)
        {
            Au.Stop();
        }
    }
}
