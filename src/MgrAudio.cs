using UnityEngine;

/// <summary>
/// Plays the clips under Resources "Audio/". Each Play gets a source of its own that stays with
/// the caller, who may stop and play it again; MultPlay sources are one-shots that go away.
/// </summary>
public class MgrAudio : MonoBehaviour
{
    const float OneShotLife = 3f;

    public AudioSource Play(string name, bool loop = false, float volume = 1, float pitch = 1)
    {
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Audio/" + name);
        source.loop = loop;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
        return source;
    }

    public AudioSource Play(string name, float volume)
    {
        return Play(name, false, volume);
    }

    public void MultPlay(string name, float volume = 1, float pitch = 1)
    {
        Destroy(Play(name, false, volume, pitch), OneShotLife);
    }
}
