/*
 * Drives the cutscene player and text sequences on the shared scene. Each named play method must
 * show its own part list, and each part waits for ContinueSequence or the 1 key. Lines within a
 * sequence appear only after timed waits, each with its sound, and Space or a right click cuts a
 * single wait short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CutsceneTests {
    [Fact]
    public void EachNamedSequencePlaysItsOwnParts() {
        ExampleScene s = Play.Load();
        Cutscenes c = s.Cutscenes;
        List<TextSequence> other = new List<TextSequence>();
        var plays = new (List<TextSequence> parts, Action play)[] {
            (c.OpeningSequenceParts, c.PlayOpeningSequence), (c.MallEntranceSequenceParts, c.PlayMallEntranceSequence),
            (c.LostSequenceParts, c.PlayLostSequence), (c.AlienMountainSequence, c.PlayAlienMountainSequence),
            (c.FinaleSequence, c.PlayFinaleSequence), (other, () => c.PlaySequence(other)),
        };
        for (int i = 0; i < plays.Length; i++) {
            // Replacing each list with one part and one Next choice lets the shown text prove
            // which list played; continuing must clear the choices.
            plays[i].parts.Clear();
            plays[i].parts.Add(s.Sequence("Part " + i, s.Option("Next.")));
            plays[i].play();
            Host.Run(0.1f);
            Assert.Equal("Part " + i, s.MainText().Last());
            Assert.Equal(new[] { "1. Next." }, s.Choices());
            c.ContinueSequence();
            Host.Step();
            Assert.Empty(s.Choices());
        }
    }

    [Fact]
    public void EachPartWaitsForContinueWhichClearsTheChoices() {
        ExampleScene s = Play.Load();
        s.Cutscenes.OpeningSequenceParts.Add(s.Sequence("Third part."));
        s.Cutscenes.PlayOpeningSequence();
        // After 5 s the first part has shown two lines and waits on one Continue choice; pressing
        // 1 moves on to the next part.
        Host.Run(5f);
        Assert.Equal(2, s.MainText().Count);
        Assert.Equal(new[] { "1. Continue." }, s.Choices());
        Play.Tap(KeyCode.Alpha1);
        Host.Run(0.1f);
        Assert.EndsWith("walks through the doors of the glorp.", s.MainText().Last());
        Assert.Equal(new[] { "1. Look around." }, s.Choices());
    }

    [Fact]
    public void LinesWaitForThePreviousLineLengthPlusAdjustmentEachWithItsSound() {
        ExampleScene s = Play.Load();
        // Arrival's first line appears between 0.46 and 0.56 s and the second after a further 0.86
        // to 0.96 s; only then is Continue offered.
        s.Arrival.StartSequence();
        Host.Run(0.46f);
        Assert.Empty(s.MainText());
        Host.Run(0.1f);
        Assert.Single(s.MainText());
        Assert.Empty(s.Choices());
        Host.Run(0.86f);
        Assert.Single(s.MainText());
        Host.Run(0.1f);
        Assert.Equal(2, s.MainText().Count);
        Assert.Equal(new[] { "1. Continue." }, s.Choices());
        Assert.Equal(new[] { "whoosh", "murmur" }, s.Audio.SFXAudioSources.SelectMany(a => a.OneShots).Select(c => c.name).OrderByDescending(n => n));

        TextSequence shortLines = s.Sequence("Hi.");
        // With a 0.2 adjustment after "Hi.", "Then." appears between 0.66 and 0.76 s.
        shortLines.TheSequence.Add(new TextSequence.SequenceItem(0.2f, null, "Then."));
        shortLines.StartSequence();
        Host.Run(0.66f);
        Assert.Equal("Hi.", s.MainText().Last());
        Host.Run(0.1f);
        Assert.Equal("Then.", s.MainText().Last());
    }

    [Fact]
    public void SpaceOrRightClickSkipsOnlyTheCurrentWait() {
        ExampleScene s = Play.Load();
        // Five-second waits mean any line shown within this test must come from a skip. The last
        // second proves a skip does not also cut the next wait.
        s.Arrival.TheSequence[0].DelayAdjustment = 5f;
        s.Arrival.TheSequence.Add(new TextSequence.SequenceItem(5f, null, "Third."));
        s.Arrival.StartSequence();
        Host.Run(0.1f);
        Play.Tap(KeyCode.Space);
        Assert.Single(s.MainText());
        Host.Run(0.5f);
        Play.Tap(KeyCode.Mouse1);
        Assert.Equal(2, s.MainText().Count);
        Host.Run(1f);
        Assert.Equal(2, s.MainText().Count);
    }
}
