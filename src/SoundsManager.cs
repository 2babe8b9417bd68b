/*
 * Scene-wide sound registry, reachable through the static soundsManager while enabled. Start gives
 * each Sound its AudioSource on a shared "Sounds" object, routes them all to one mixer group, and
 * applies the saved on/off preference. Sounds are then played or fetched by exact name, and the
 * first match wins.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundsManager : MonoBehaviour 
{
	public static SoundsManager soundsManager;

    [SerializeField]
    private Sound[] sounds;

    private GameObject soundObject = null;

    private bool isSoundEnabled;
    public bool IsSoundEnabled { get { return isSoundEnabled; } }

	[SerializeField]
	AudioMixerGroup audioMixerGroup;

	void OnEnable()
	{
		soundsManager = this;
	}
	void OnDisable()
	{
		soundsManager = null;
	}

	void Start()
    {
		soundObject = new GameObject("Sounds");
        for (int i = 0; i < sounds.Length; i++)
        {
            sounds[i].Init(soundObject);
			// This must follow Init, which creates the AudioSource this line reads.
			sounds[i].GetAudioSource.outputAudioMixerGroup = audioMixerGroup;
        }

        SetSoundActive(GetSoundPrefValue());
    }

    public void PlaySoundByName(string soundname)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (soundname == sounds[i].Name)
            {
                // Pitch follows time scale, so at timeScale 0.5 the clip plays at half pitch.
                sounds[i].GetAudioSource.pitch = Time.timeScale;
                sounds[i].Play();
                return;
            }
        }
        Debug.Log("No sound found with name " + soundname);
    }
    public Sound GetSoundByName(string soundname)
    {
        for (int i = 0; i < sounds.Length; i++)
        {
            if (soundname == sounds[i].Name)
            {
                return sounds[i];
            }
        }

        Debug.Log("No sound found with name " + soundname);
        return null;
    }

    public bool SetSoundActive(bool active)
    {
        PlayerPrefs.SetInt("Sound", active ? 1 : 0);

        if (active)
        {
            // Sets the mixer's SoundsVolume parameter to 0 dB or -80 dB rather than touching each
            // source.
            audioMixerGroup.audioMixer.SetFloat("SoundsVolume", 0);
        }
        else
        {
            audioMixerGroup.audioMixer.SetFloat("SoundsVolume", -80);
        }

        isSoundEnabled = active;

        return active;
    }

    public bool GetSoundPrefValue()
    {
        // A missing key reads as 0, so sound starts disabled until the preference is first set to
        // 1.
        return PlayerPrefs.GetInt("Sound") == 1 ? true : false;
    }

}
