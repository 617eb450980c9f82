/*
 * ShowVictory enables the BackLight and Lidi animators at once. After timer seconds (2.6 by
 * default) it enables TuBiao and plays "coin_magic" three times, 0.4 seconds apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LidiVictory : MonoBehaviour {

    public Animator Lidi;

    public Animator BackLight;

    public Animator TuBiao;

    public float timer = 2.6f;

    public void ShowVictory()
    {
        BackLight.enabled = true;
        Lidi.enabled = true;
        StartCoroutine(StartAnimation());
    }

    IEnumerator StartAnimation()
    {
        // WaitForSeconds reads timer when the coroutine starts, so changing timer later does not
        // change this wait.
        yield return new WaitForSeconds(timer);
        TuBiao.enabled = true;
        App.MgrAudio.MultPlay("coin_magic", 1, 1);
        yield return new WaitForSeconds(0.4f);
        App.MgrAudio.MultPlay("coin_magic", 1, 1);
        yield return new WaitForSeconds(0.4f);
        App.MgrAudio.MultPlay("coin_magic", 1, 1);
    }
}
