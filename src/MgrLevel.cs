using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes: the Fade types fade the screen out over the given time first, the others load at
/// once. After a fade the new scene fades in by itself, except with LoadingCacheStreamFadeInAsync,
/// where the scene calls FadeScene.FadeIn once its vehicle exists. While a fade load is under way
/// further requests are dropped (GOClick repeats its request every 0.1 s until the scene changes).
/// </summary>
public class MgrLevel : MonoBehaviour
{
    bool m_Loading;

    public void Load(string scene, float time, LoadType type)
    {
        if (m_Loading)
            return;
        if (type == LoadType.Default || type == LoadType.StreamAsync)
        {
            SceneManager.LoadScene(scene);
            return;
        }
        m_Loading = true;
        StartCoroutine(FadeLoad(scene, time, type != LoadType.LoadingCacheStreamFadeInAsync));
    }

    IEnumerator FadeLoad(string scene, float time, bool fadeIn)
    {
        yield return StartCoroutine(FadeScene.FadeOut(time));
        SceneManager.LoadScene(scene);
        yield return null; // the scene changes at the end of this frame
        m_Loading = false;
        if (fadeIn)
            FadeScene.FadeIn();
    }
}
