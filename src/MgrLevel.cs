using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes: the Fade types fade the screen out over the given time first, the others load at
/// once.
/// </summary>
public class MgrLevel : MonoBehaviour
{
    public void Load(string scene, float time, LoadType type)
    {
        if (type == LoadType.Default || type == LoadType.StreamAsync)
        {
            SceneManager.LoadScene(scene);
            return;
        }
        StartCoroutine(FadeLoad(scene, time));
    }

    IEnumerator FadeLoad(string scene, float time)
    {
        yield return StartCoroutine(FadeScene.FadeOut(time));
        SceneManager.LoadScene(scene);
    }
}
