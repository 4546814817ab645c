/*
 * Plays clips one-shot through an AudioSource that Awake adds; Instance points at the last
 * SoundManager to wake.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; private set; }

    private AudioSource _audioSource;

    void Awake()
    {
        Instance = this;
        _audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void Play(AudioClip clip)
    {
        _audioSource.PlayOneShot(clip);
    }
}
