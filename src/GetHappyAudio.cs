/*
 * Plays the heheng_2 sound once, without looping, when GetHappyaudio is called.
 */
using UnityEngine;

public class GetHappyAudio : MonoBehaviour
{

    public void GetHappyaudio()
    {
        App.MgrAudio.Play("heheng_2", false, 1, 1);
    }
}
