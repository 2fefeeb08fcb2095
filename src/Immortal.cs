/*
 * Keeps one audio-mixer owner alive across scene loads, setting the mixer's exposed sound
 * parameter to 0 or -80 to unmute or mute.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Immortal : MonoBehaviour {

    [SerializeField]
    private AudioMixer _audioMixed;
    float unmute = 0f;
    float mute = -80f;

	string sound = "isSound";

	void OnEnable () { 		
        // Later copies destroy themselves before touching the mixer.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
		_audioMixed.SetFloat(sound, unmute);
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }

    public static Immortal instance = null;

    public void MuteSound()
    {
        _audioMixed.SetFloat(sound, mute);

    }

    public void UnmuteSound()
    {
        _audioMixed.SetFloat(sound, unmute);
    }

}
