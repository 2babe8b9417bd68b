/*
 * Tests SoundsManager with Sound entries built through field setters and routed to a group of a
 * test AudioMixer. The mixer's SoundsVolume reads 0 when sound is on and -80 when off. The saved
 * Sound preference decides the starting state, and SetSoundActive(false) writes 0 to it.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class J17_Sounds : GameTest
{
    readonly AudioMixer mixer = new AudioMixer();

    static Sound Sound(string name)
    {
        var s = new Sound();
        Host.SetField(s, "name", name);
        Host.SetField(s, "audioClip", AudioClip.Create(name, 1000, 1, 1000, false));
        return s;
    }

    SoundsManager Manager(params Sound[] sounds)
    {
        Host.Build(() =>
        {
            var sm = new GameObject("SoundsManager").AddComponent<SoundsManager>();
            Host.SetField(sm, "sounds", sounds);
            Host.SetField(sm, "audioMixerGroup", new AudioMixerGroup(mixer));
        });
        // One frame runs before the static SoundsManager.soundsManager is read back.
        Host.Step();
        return SoundsManager.soundsManager;
    }

    float Volume()
    {
        float v;
        Assert.True(mixer.GetFloat("SoundsVolume", out v));
        return v;
    }

    [Fact]
    public void PlaysAndFindsByNameAndMutesThroughTheMixer()
    {
        PlayerPrefs.SetInt("Sound", 1);
        var coin = Sound("CoinPickup");
        var sm = Manager(Sound("Jump"), coin);
        // With Sound saved as 1, the mixer starts at full volume of 0.
        Assert.Equal(0f, Volume());
        sm.PlaySoundByName("CoinPickup");
        Assert.True(coin.GetAudioSource.isPlaying);
        Assert.Same(coin, sm.GetSoundByName("CoinPickup"));
        Assert.Same(mixer, coin.GetAudioSource.outputAudioMixerGroup.audioMixer);

        sm.SetSoundActive(false);
        Assert.Equal(-80f, Volume());
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
    }

    [Fact]
    public void SoundStartsOffWhenNothingWasSaved()
    {
        var sm = Manager(Sound("Jump"));
        // With no saved preference, sound starts disabled and the mixer sits at -80.
        Assert.False(sm.IsSoundEnabled);
        Assert.Equal(-80f, Volume());
    }

    [Fact]
    public void FirstSoundOfANameWinsAndPitchFollowsTimeScale()
    {
        // Two sounds share the name Hit. Only the first is played, and its pitch follows the 0.5
        // time scale.
        Sound first = Sound("Hit"), second = Sound("Hit");
        var sm = Manager(first, second);
        Time.timeScale = 0.5f;
        sm.PlaySoundByName("Hit");
        Assert.False(second.GetAudioSource.isPlaying);
        Assert.Equal(0.5f, first.GetAudioSource.pitch);
        // An unknown name returns null rather than throwing.
        Assert.Null(sm.GetSoundByName("Nope"));
    }
}
