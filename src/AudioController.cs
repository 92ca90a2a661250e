/*
 * Swaps the ambient clip when a new environment arrives. The volume fades to zero over 0.25
 * seconds, the new clip starts, and then the volume fades up to full over five seconds.
 */
using System.Collections;
using UnityEngine;

public class AudioController : LibraryController
{
    // References
    private AudioSource m_AudioSource;

    // Functions
    private void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>();
    }

    protected override IEnumerator Apply(Environment environment)
    {
        // Change volume back and forth to remove potential clicking sound
        float prevMasterVolume = m_AudioSource.volume;
        yield return StartCoroutine(Transition(0.25f, prevMasterVolume, 0f, UpdateVolumeCallback));

        m_AudioSource.clip = environment.m_AmbientNoise;
        m_AudioSource.Play();

        // Read again after the fade-out, so the fade-in starts from wherever that fade ended.
        prevMasterVolume = m_AudioSource.volume;
        yield return StartCoroutine(Transition(5.0f, prevMasterVolume, 1f, UpdateVolumeCallback));
    }

    private void UpdateVolumeCallback(float value)
    {
        m_AudioSource.volume = value;
    }
}
