/*
 * Serializable description of one named clip that, once Init runs, plays through an AudioSource
 * added to the given GameObject. Init creates the source only once, copying clip and volume into
 * it. Play and Stop do nothing before Init.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    [SerializeField]
    private string name;
    [SerializeField]
    private AudioClip audioClip;

    [SerializeField]
    [Range(0,1)]
    private float volume = 1;

    private AudioSource audioSource;
    public AudioSource GetAudioSource{get{return audioSource;}}

    public string Name { get { return name; } }
    
    /// <summary>
    /// Setting Volume after Init changes only this field, not the source already created.
    /// </summary>
    public float Volume{ get { return volume; } set { volume = value; } }
    
    public void Init(GameObject go)
    {
        if(audioSource == null)
        {
            audioSource = go.AddComponent<AudioSource>();
            audioSource.clip = audioClip;
            audioSource.volume = volume;
        }
    }

    public void Play()
    {
        if(audioSource != null)
        {
            audioSource.Play();
        }
    }
    public void Stop()
    {
        if (audioSource != null)
        {
            audioSource.Stop();
        }
    }

}
