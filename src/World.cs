using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using Soomla.Store.InAppStore;

/// <summary>
/// Level loading and time scale for the whole game. Starts the store and the social platform once.
/// </summary>
public class World : MonoBehaviour
{
    public enum TimeScales { pause, normal }

    public static World world;

    /// <summary>
    /// Raised by LoadLevel before the level is left; the listeners belong to that level and are
    /// dropped afterwards.
    /// </summary>
    public static System.Action onLevelExit;

    static bool storeInitialized;

    [SerializeField]
    private bool useBoosters = true;

    [SerializeField]
    private float screenShotsInterval = 5f;

    private List<Texture2D> screenShots = new List<Texture2D>();
    private Texture2D[] gameAutoScreenShots = new Texture2D[2];

    public bool UseBoosters
    {
        get { return useBoosters; }
    }

    /// <summary>
    /// The screenshots taken during the run, oldest first, as of the last UpdateScreenshotsArray.
    /// </summary>
    public Texture2D[] GameAutoScreenShots
    {
        get { return gameAutoScreenShots; }
    }

    void Awake()
    {
        if (!storeInitialized)
        {
            SoomlaStore.Initialize(new StoreAssets());
            storeInitialized = true;
        }

        if (SocialWorld.socialWorld == null)
        {
            SocialWorld.socialWorld = ScriptableObject.CreateInstance<SocialWorld>();
            SocialWorld.socialWorld.Init();
        }
    }

    void OnEnable()
    {
        world = this;
        StartCoroutine(TakeScreenShots());
    }

    void OnDisable()
    {
        world = null;
    }

    public void LoadLevel(int level)
    {
        if (onLevelExit != null)
            onLevelExit();
        onLevelExit = null;

        SetTimeScale(TimeScales.normal);
        Application.LoadLevel(level);
    }

    public void SetTimeScale(TimeScales timeScale)
    {
        Time.timeScale = timeScale == TimeScales.pause ? 0f : 1f;
    }

    public void UpdateScreenshotsArray()
    {
        // Two shots are always given: a short run repeats the one it has.
        for (int i = 0; i < gameAutoScreenShots.Length; i++)
        {
            if (screenShots.Count == 0)
                screenShots.Add(CaptureScreen());
            gameAutoScreenShots[i] = screenShots[Mathf.Min(i, screenShots.Count - 1)];
        }
    }

    IEnumerator TakeScreenShots()
    {
        while (true)
        {
            yield return new WaitForSeconds(screenShotsInterval);
            yield return new WaitForEndOfFrame();

            screenShots.Add(CaptureScreen());
            if (screenShots.Count > gameAutoScreenShots.Length)
                screenShots.RemoveAt(0);
        }
    }

    Texture2D CaptureScreen()
    {
        Texture2D shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        shot.Apply();
        return shot;
    }
}
