using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioTests {
    [Fact]
    public void CreepyMusicCrossFadesOverFiveSecondsOnTheNextSource() {
        ExampleScene s = Play.Load();
        Host.Run(1.1f);
        AudioSource happy = s.Audio.MusicAudioSources[1], scary = s.Audio.MusicAudioSources[0];
        Assert.Equal(1f, happy.volume);
        s.Audio.SwitchToCreepyMusic();
        Host.Run(2.5f);
        Assert.Equal(s.Audio.ScaryMusic, scary.clip);
        Assert.InRange(scary.volume, 0.45f, 0.55f);
        Assert.InRange(happy.volume, 0.45f, 0.55f);
        Host.Run(2.6f);
        Assert.Equal((1f, true), (scary.volume, scary.isPlaying));
        Assert.Equal((0f, false), (happy.volume, happy.isPlaying));

        s.Audio.StopMusic();
        Assert.Null(happy.clip);
        Host.Run(1.1f);
        Assert.False(scary.isPlaying);
    }

    [Fact]
    public void NewFadeCancelsTheRunningOne() {
        ExampleScene s = Play.Load();
        AudioSource first = s.Audio.AmbientAudioSources[1];
        s.Audio.SwitchAmbientTracks(s.Atrium.AmbientAudio, 4f);
        Host.Run(1f);
        s.Audio.SwitchAmbientTracks(s.Shop.AmbientAudio, 0.5f);
        Host.Run(1f);
        Assert.Equal((0f, false), (first.volume, first.isPlaying));
        Assert.Equal(s.Shop.AmbientAudio, s.Audio.CurrentAmbientAudioClip);
        Assert.Equal(1f, s.Audio.AmbientAudioSources[0].volume);
    }

    [Fact]
    public void SoundEffectsRotateOverTheirSources() {
        ExampleScene s = Play.Load();
        AudioClip a = new AudioClip("a"), b = new AudioClip("b"), c = new AudioClip("c");
        s.Audio.PlaySFX(a);
        s.Audio.PlaySFX(b);
        s.Audio.PlaySFX(c);
        Assert.Equal(new[] { b }, s.Audio.SFXAudioSources[0].OneShots);
        Assert.Equal(new[] { a, c }, s.Audio.SFXAudioSources[1].OneShots);
    }

    static Slider Slider(ExampleScene x, System.Collections.Generic.List<Slider> group) {
        Slider slider = x.Add<Slider>("Slider");
        group.Add(slider);
        return slider;
    }

    [Fact]
    public void SlidersStartFromTheMixerAndMovingOneKeepsItsGroupAndSetsTheMixer() {
        Slider master = null, otherMaster = null, music = null, ambient = null, sfx = null;
        ExampleScene s = Play.Load(x => {
            master = Slider(x, x.Audio.MasterVolumeSliders);
            otherMaster = Slider(x, x.Audio.MasterVolumeSliders);
            music = Slider(x, x.Audio.MusicVolumeSliders);
            ambient = Slider(x, x.Audio.AmbientVolumeSliders);
            sfx = Slider(x, x.Audio.SFXVolumeSliders);
            x.Audio.MainMixer.SetFloat("MasterVolume", -20f);
            x.Audio.MainMixer.SetFloat("MusicVolume", 10f);
            x.Audio.MainMixer.SetFloat("AmbientVolume", -60f);
        });
        Assert.Equal(new[] { 0.5f, 0.5f, 1.25f, 0f, 1f }, new[] { master, otherMaster, music, ambient, sfx }.Select(x => x.value));

        float Mixer(string name) {
            s.Audio.MainMixer.GetFloat(name, out float value);
            return value;
        }
        otherMaster.value = 0.04f;
        Assert.Equal((0.04f, -80f), (master.value, Mixer("MasterVolume")));
        music.value = 0.75f;
        Assert.Equal(-10f, Mixer("MusicVolume"));
        sfx.value = 1.5f;
        Assert.Equal(20f, Mixer("SFXVolume"));
        ambient.value = 2f;
        Assert.Equal(20f, Mixer("AmbientVolume"));
    }

    [Fact]
    public void SliderTextShowsTheScaledValueAsAPercentage() {
        ExampleScene s = Play.Load();
        SliderTextDisplay display = s.Add<SliderTextDisplay>("Volume");
        display.gameObject.AddComponent<Slider>().value = 0.5f;
        display.ValueText = s.Add<TextMeshProUGUI>("Label");
        display.Multiplier = 100f;
        Host.Step();
        Assert.Equal("50.00%", display.ValueText.text);
    }
}
