/*
 * Hides the corn sprite, plays its particles if stopped, and after 0.7 seconds rewinds its
 * position tween and returns it to YellowGetSeed's pool.
 */
using UnityEngine;

public class GetCorn : MonoBehaviour {

    public ParticleSystem CornPs;

    public void CornDrop()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        if (CornPs.isStopped)
        {
            CornPs.Play();
        }
        Invoke("BeCanSee", 0.7f);
    }

    void BeCanSee()
    {
        GetComponent<TweenPosition>().ResetToBeginning();
        FindObjectOfType<YellowGetSeed>().ReturnTopool(gameObject);
    }
}
