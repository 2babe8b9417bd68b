/*
 * Plays a serialized playlist in order through one persistent instance, repeating a track up to
 * its LoopsAmount before moving on. The on/off choice is kept in the "Music" PlayerPrefs key.
 * Track ends are detected by a countdown in Update, so isEnabled must be true for the playlist to
 * advance.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public static MusicController musicController = null;

    [SerializeField]
    private Track[] trackList;
    [SerializeField]
    private bool randomFirstTrack = false;

    private int currentTrackIndex = 0;

    private AudioSource audioSource;
    /// <summary>
    /// Counts the extra plays of the current track done so far.
    /// </summary>
    private int loopCounter = 0;

    private bool isEnabled = false;


    [System.Serializable]
    class Track
    {
        [SerializeField]
        private AudioClip clip;
        [SerializeField]
        private bool loop;
        [SerializeField]
        private int loopsAmount;

        public AudioClip Clip
        {
            get
            {
                return clip;
            }
        }

        public bool Loop
        {
            get
            {
                return loop;
            }
        }

        public int LoopsAmount
        {
            get
            {
                return loopsAmount;
            }
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // A controller already registered, such as one kept from an earlier scene, wins, and this
        // object is destroyed.
        if (musicController != null)
        {
            Destroy(gameObject);
            return;
        }

        name = "ActiveMusicController";

        audioSource = GetComponent<AudioSource>();
        musicController = this;

        DontDestroyOnLoad(this);

        if (randomFirstTrack)
        {
            currentTrackIndex = Random.Range(0, trackList.Length);
        }

        if (IsMusicEnabled())
        {
            PlayMusic();
        }

    }

    public void Stop()
    {
        StopAllCoroutines();
        audioSource.Stop();
        loopCounter = 0;
    }

    public void PlayMusic()
    {
        isEnabled = true;
        Play();
        // trackTimeLeft counts down the clip length, and Update advances the playlist when it drops
        // below zero. The AudioSource state is not polled.
        trackTimeLeft = trackList[currentTrackIndex].Clip.length;
    }

    public void Play()
    {
        audioSource.clip = trackList[currentTrackIndex].Clip;
        audioSource.Play();
        trackTimeLeft = audioSource.clip.length;
        Debug.Log("Music: Play");
    }

    public void NextTrack()
    {
        Stop();
        // Wraps to the first track; for example, with 3 tracks index 2 becomes 0.
        currentTrackIndex = ++currentTrackIndex < trackList.Length ? currentTrackIndex : 0;
        Play();
    }

    public void PreviosTrack()
    {
        Stop();
        // Post-decrement: index 0 wraps to the last track, otherwise the index drops by one.
        currentTrackIndex = currentTrackIndex-- > 0 ? currentTrackIndex : trackList.Length - 1;
        Play();
    }

    float trackTimeLeft;
    void Update()
    {
        if (!isEnabled) return;

        trackTimeLeft -= Time.deltaTime;
        if (trackTimeLeft < 0)
        {
            // A looping track with LoopsAmount 2 is played three times in all before NextTrack.
            if (trackList[currentTrackIndex].Loop && loopCounter < trackList[currentTrackIndex].LoopsAmount)
            {

                loopCounter++;
                Play();
            }
            else
            {
                loopCounter = 0;
                NextTrack();
            }
            trackTimeLeft = audioSource.clip.length;


        }

    }

    public bool SwitchMusicActivity(bool active)
    {
        PlayerPrefs.SetInt("Music", active == true ? 1 : 0);

        if (active)
            PlayMusic();
        else
            Stop();

        // Stop does not clear isEnabled, so it is set here for both cases.
        isEnabled = active;
        return active;
    }

    public bool IsMusicEnabled()
    {
        // An unsaved key reads as 0, so music stays off until it is turned on.
        isEnabled = PlayerPrefs.GetInt("Music") == 1 ? true : false;

        return isEnabled;
    }

}
