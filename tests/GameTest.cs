using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with its own PlayerPrefs file, and ends by clearing both.
/// </summary>
public abstract class GameTest : System.IDisposable
{
    readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid().ToString("N") + ".prefs");

    protected GameTest()
    {
        Host.Quiet = true;
        Host.RethrowExceptions = true;
        Host.Reset();
        Host.PlayerPrefsPath = prefsPath;
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        Host.Reset();
        Time.timeScale = 1f;
        if (File.Exists(prefsPath))
            File.Delete(prefsPath);
    }
}
