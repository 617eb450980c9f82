using System.Collections;
using UnityEngine;

/// <summary>
/// A black cover over the screen: FadeOut darkens it over a time before a scene loads, FadeIn
/// clears it once the new scene is ready.
/// </summary>
public class FadeScene : MonoBehaviour
{
    const float FadeInTime = 0.5f;
    static FadeScene m_Instance;
    SpriteRenderer m_Cover;

    static FadeScene Instance
    {
        get
        {
            if (m_Instance == null)
            {
                GameObject go = new GameObject("FadeScene");
                DontDestroyOnLoad(go);
                m_Instance = go.AddComponent<FadeScene>();
                m_Instance.m_Cover = go.AddComponent<SpriteRenderer>();
                m_Instance.m_Cover.color = Color.clear;
                m_Instance.m_Cover.sortingOrder = short.MaxValue;
            }
            return m_Instance;
        }
    }

    public static IEnumerator FadeOut(float time)
    {
        return Instance.Fade(1, time);
    }

    public static void FadeIn()
    {
        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.Fade(0, FadeInTime));
    }

    IEnumerator Fade(float to, float time)
    {
        float from = m_Cover.color.a;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            SetAlpha(Mathf.Lerp(from, to, t / time));
            yield return null;
        }
        SetAlpha(to);
    }

    void SetAlpha(float a)
    {
        m_Cover.color = new Color(0, 0, 0, a);
    }
}
