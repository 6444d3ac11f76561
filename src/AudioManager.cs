using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the game's music and sound effects, and mutes both while an ad plays.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    [Header("Sources")]
    public AudioSource musicSource;
    public AudioSource sfxSource;

    [Header("Clips")]
    public AudioClip cramble;
    public AudioClip win;
    public AudioClip die;

    private void Start()
    {
        musicSource.Play();
    }

    public void PlaySound(AudioClip clip)
    {
        sfxSource.PlayOneShot(clip);
    }

    /// <summary>
    /// Moves the source's pitch to the new value over the duration in seconds.
    /// </summary>
    public void ChangePitch(AudioSource source, float pitch, float duration)
    {
        StartCoroutine(PitchOverTime(source, pitch, duration));
    }

    private IEnumerator PitchOverTime(AudioSource source, float pitch, float duration)
    {
        float startPitch = source.pitch;
        for (float time = 0f; time < duration; time += Time.deltaTime)
        {
            source.pitch = Mathf.Lerp(startPitch, pitch, time / duration);
            yield return null;
        }
        source.pitch = pitch;
    }

    public void AdMuteState(bool muted)
    {
        musicSource.mute = muted;
        sfxSource.mute = muted;
    }
}
