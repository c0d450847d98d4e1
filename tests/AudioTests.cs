/*
 * Checks the audio manager's music and ambient cross-fades, the rotation of sound effects across
 * their sources, the volume sliders and the slider percentage label. Fades are checked by running
 * the host for set times and reading source volumes. Slider tests add two sliders to each of the
 * four groups before load and read the mixer through Names, which follows the same group order.
 */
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
        // Source 1 is the playing music source at full volume; the creepy track fades in on source
        // 0.
        AudioSource happy = s.Audio.MusicAudioSources[1], scary = s.Audio.MusicAudioSources[0];
        Assert.Equal(1f, happy.volume);
        s.Audio.SwitchToCreepyMusic();
        Host.Run(2.5f);
        Assert.Equal(s.Audio.ScaryMusic, scary.clip);
        // Halfway through the five-second fade, at 2.5 s, both sources sit near 0.5.
        Assert.InRange(scary.volume, 0.45f, 0.55f);
        Assert.InRange(happy.volume, 0.45f, 0.55f);
        Host.Run(2.6f);
        Assert.Equal((1f, true), (scary.volume, scary.isPlaying));
        Assert.Equal((0f, false), (happy.volume, happy.isPlaying));

        // StopMusic clears the silent source's clip at once; the playing source stops within about
        // a second.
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
        // A second switch mid-fade cancels the first, so the old source jumps back to full volume
        // before its own 0.5 s fade-out.
        s.Audio.SwitchAmbientTracks(s.Shop.AmbientAudio, 0.5f);
        Assert.Equal(1f, first.volume);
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
        // Three effects on two sources go to 1, 0, 1: a and c land on source 1 and b on source 0.
        Assert.Equal(new[] { b }, s.Audio.SFXAudioSources[0].OneShots);
        Assert.Equal(new[] { a, c }, s.Audio.SFXAudioSources[1].OneShots);
    }

    static readonly string[] Names = { "MasterVolume", "MusicVolume", "AmbientVolume", "SFXVolume" };

    /// <summary>Two linked sliders in each of the four groups, in that order.</summary>
    static Slider[][] Sliders(ExampleScene x) =>
        new[] { x.Audio.MasterVolumeSliders, x.Audio.MusicVolumeSliders, x.Audio.AmbientVolumeSliders, x.Audio.SFXVolumeSliders }.Select(group => {
            // Each slider starts at 0.3, so a load that reads the mixer must overwrite it.
            for (int i = 0; i < 2; i++) {
                group.Add(x.Add<Slider>("Slider"));
                group[i].value = 0.3f;
            }
            return group.ToArray();
        }).ToArray();

    [Theory]
    [InlineData(-60f, 0f)]
    [InlineData(-20f, 0.5f)]
    [InlineData(10f, 1.25f)]
    public void SlidersStartFromTheMixer(float decibels, float expected) {
        Slider[][] sliders = null;
        Play.Load(x => {
            sliders = Sliders(x);
            foreach (string name in Names) x.Audio.MainMixer.SetFloat(name, decibels);
        });
        Assert.All(sliders.SelectMany(group => group), slider => Assert.Equal(expected, slider.value));
    }

    [Fact]
    public void MovingASliderKeepsItsGroupEqualAndSetsTheMixerByBand() {
        Slider[][] sliders = null;
        ExampleScene s = Play.Load(x => sliders = Sliders(x));
        // Moving the second slider copies the value to the first. The value 2 is held at 1.5, and
        // the mixer receives -80, -10, 10 and 20 dB for 0.04, 0.75, 1.25 and 1.5.
        float[] moved = { 0.04f, 0.75f, 1.25f, 2f }, kept = { 0.04f, 0.75f, 1.25f, 1.5f }, decibels = { -80f, -10f, 10f, 20f };
        for (int g = 0; g < 4; g++) {
            sliders[g][1].value = moved[g];
            s.Audio.MainMixer.GetFloat(Names[g], out float value);
            Assert.Equal((kept[g], kept[g], decibels[g]), (sliders[g][0].value, sliders[g][1].value, value));
        }
    }

    [Fact]
    public void SliderTextShowsTheScaledValueAsAPercentage() {
        ExampleScene s = Play.Load();
        SliderTextDisplay display = s.Add<SliderTextDisplay>("Volume");
        display.gameObject.AddComponent<Slider>().value = 0.5f;
        display.ValueText = s.Add<TextMeshProUGUI>("Label");
        display.Multiplier = 100f;
        Host.Step();
        // 0.5 times the multiplier of 100 is shown with two decimals and a percent sign.
        Assert.Equal("50.00%", display.ValueText.text);
    }
}
