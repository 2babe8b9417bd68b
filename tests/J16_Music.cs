/*
 * Builds MusicController instances with track lists made through reflection, because Track is a
 * non-public nested type. Each clip is 1000 samples at 1000 Hz, so it lasts one second. Tests step
 * time to follow the playing clip through the list, through loops, and through wraparound on next
 * and previous. They also check that a controller built by a loaded scene is discarded, that the
 * Music preference turns playback on or off and is saved, and that the first track can be random.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class J16_Music : GameTest
{
    static MusicController Music(bool random, params (string clip, int loops)[] tracks)
    {
        MusicController mc = null;
        Host.Build(() =>
        {
            mc = new GameObject("Music", typeof(AudioSource)).AddComponent<MusicController>();
            var type = typeof(MusicController).GetNestedType("Track", BindingFlags.NonPublic);
            var list = System.Array.CreateInstance(type, tracks.Length);
            for (int i = 0; i < tracks.Length; i++)
            {
                var t = System.Activator.CreateInstance(type, true);
                Host.SetField(t, "clip", AudioClip.Create(tracks[i].clip, 1000, 1, 1000, false));
                // loop is set only when loopsAmount is above zero.
                Host.SetField(t, "loop", tracks[i].loops > 0);
                Host.SetField(t, "loopsAmount", tracks[i].loops);
                list.SetValue(t, i);
            }
            Host.SetField(mc, "trackList", list);
            Host.SetField(mc, "randomFirstTrack", random);
        });
        return mc;
    }

    static string Playing(MusicController mc)
    {
        var source = mc.GetComponent<AudioSource>();
        // Returns null when nothing is playing, which the tests use to detect music switched off.
        return source.isPlaying ? source.clip.name : null;
    }

    [Fact]
    public void PlaysTheListInTurnKeepsOneInstanceAcrossLevelsAndSavesOff()
    {
        PlayerPrefs.SetInt("Music", 1);
        var mc = Music(false, ("A", 0), ("B", 0));
        Assert.Equal("A", Playing(mc));
        Host.StepSeconds(1.1f);
        Assert.Equal("B", Playing(mc));

        MusicController second = null;
        // Scene 1 builds its own controller. After the load, that one is gone and the first keeps
        // playing B, so one instance survives across levels.
        Host.RegisterScene(1, "J16_Level1", () => second = Music(false, ("C", 0)));
        Application.LoadLevel(1);
        Host.Step(2);
        // == null goes through Unity's destroyed-object check.
        Assert.True(second == null);
        Assert.Same(mc, MusicController.musicController);
        Assert.Equal("B", Playing(mc));

        mc.SwitchMusicActivity(false);
        Assert.Null(Playing(mc));
        Assert.Equal(0, PlayerPrefs.GetInt("Music"));
    }

    [Fact]
    public void ALoopingTrackPlaysLoopsAmountExtraTimesBeforeTheNext()
    {
        PlayerPrefs.SetInt("Music", 1);
        // A with loopsAmount 2 plays 1 + 2 = 3 times at 1 s each: it is still A at 2.5 s and B at
        // 3.2 s.
        var mc = Music(false, ("A", 2), ("B", 0), ("C", 0));
        Host.StepSeconds(2.5f);
        Assert.Equal("A", Playing(mc));
        Host.StepSeconds(0.7f);
        Assert.Equal("B", Playing(mc));
    }

    [Fact]
    public void NextAndPreviousWrapAroundTheList()
    {
        PlayerPrefs.SetInt("Music", 1);
        var mc = Music(false, ("A", 0), ("B", 0), ("C", 0));
        // Previous from the first track wraps to C, next from C wraps to A, and next followed by
        // previous returns to A.
        mc.PreviosTrack();
        Assert.Equal("C", Playing(mc));
        mc.NextTrack();
        Assert.Equal("A", Playing(mc));
        mc.NextTrack();
        mc.PreviosTrack();
        Assert.Equal("A", Playing(mc));
    }

    [Fact]
    public void MusicIsOffUntilSwitchedOnAndTheFirstTrackIsRandom()
    {
        var firsts = new HashSet<string>();
        // Thirty fresh controllers with nothing saved: each stays silent until switched on, and
        // the first track must differ at least once. DeleteAll drops the setting saved by
        // switching on, and the object is destroyed, so each round starts the same.
        for (int i = 0; i < 30; i++)
        {
            var mc = Music(true, ("A", 0), ("B", 0), ("C", 0));
            Assert.Null(Playing(mc));
            mc.SwitchMusicActivity(true);
            firsts.Add(Playing(mc));
            PlayerPrefs.DeleteAll();
            Object.DestroyImmediate(mc.gameObject);
        }
        Assert.True(firsts.Count > 1);
    }
}
