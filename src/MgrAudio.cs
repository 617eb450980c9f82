using UnityEngine;

/// <summary>
/// Plays the clips under Resources "Audio/". Play gets a source of its own that stays with the
/// caller, who may stop and play it again; asked again while that clip still plays (ExPlane asks
/// every physics step), it hands back the playing source. MultPlay sources are overlapping
/// one-shots that go away.
/// </summary>
public class MgrAudio : MonoBehaviour
{
    const float OneShotLife = 3f;

    public AudioSource Play(string name, bool loop = false, float volume = 1, float pitch = 1)
    {
        foreach (AudioSource playing in GetComponents<AudioSource>())
            if (playing.isPlaying && playing.clip.name == "Audio/" + name)
                return playing;
        return NewSource(name, loop, volume, pitch);
    }

    AudioSource NewSource(string name, bool loop, float volume, float pitch)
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
        Destroy(NewSource(name, false, volume, pitch), OneShotLife);
    }
}
