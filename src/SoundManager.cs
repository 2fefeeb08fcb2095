/*
 * Plays a button or purchase clip through one AudioSource, and Awake stores the latest instance
 * for other scripts to call. Each call sets the source's clip before playing, so the newest sound
 * replaces the one before.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public AudioSource audioSource;
    public AudioClip buttonClick;
    public AudioClip buyIAP;
    public AudioClip buttonClosed;
    public AudioClip buttonPlay;

    void Awake()
    {
        instance = this;
    }

    public void SoundButtonClick()
    {
        Play(buttonClick);
    }

    public void Sound_BuyIAP()
    {
        Play(buyIAP);
    }

    public void SoundButtonClosed()
    {
        Play(buttonClosed);
    }

    public void Sound_ButtonPlay()
    {
        Play(buttonPlay);
    }

    void Play(AudioClip clip)
    {
        audioSource.clip = clip;
        audioSource.Play();
    }
}
