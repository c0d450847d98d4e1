using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Shared setup: the example's scene loaded on the stand-in engine, as the host loads it, and what the player sees.
/// </summary>
static class Play {
    /// <summary>A new ExampleScene, changed by setup before it loads, after its first frame.</summary>
    public static ExampleScene Load(Action<ExampleScene> setup = null) {
        ExampleScene scene = new ExampleScene();
        setup?.Invoke(scene);
        Host.Load(scene.Root);
        Host.Step();
        return scene;
    }

    /// <summary>Loaded and standing in the atrium with its three choices.</summary>
    public static ExampleScene InAtrium(Action<ExampleScene> setup = null) {
        ExampleScene scene = Load(setup);
        scene.Atrium.EnterRoom();
        Host.Step();
        return scene;
    }

    public static void Tap(KeyCode key) {
        Host.Press(key);
        Host.Step();
        Host.Release(key);
        Host.Step();
    }

    /// <summary>Steps frames until done answers true, failing after the given simulated seconds.</summary>
    public static void Until(Func<bool> done, float seconds = 10f) {
        for (float t = 0; !done(); t += Time.deltaTime) {
            Assert.True(t < seconds, "timed out");
            Host.Step();
        }
    }

    public static string Plain(string text) => Regex.Replace(text, "<[^>]*>", string.Empty);

    public static List<string> Texts(Transform panel) =>
        Enumerable.Range(0, panel.childCount).Select(i => Plain(panel.GetChild(i).GetComponent<TextMeshProUGUI>().text)).ToList();

    public static List<string> MainText(this ExampleScene scene) => Texts(scene.Canvas.DescriptionScrollContent);
    public static List<string> Choices(this ExampleScene scene) => Texts(scene.Canvas.ChoicePanel);

    /// <summary>What act logged through Debug.LogError.</summary>
    public static string Errors(Action act) {
        TextWriter console = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try {
            act();
        } finally {
            Console.SetError(console);
        }
        return log.ToString();
    }

    /// <summary>A one-line TextSequence in the scene, shown at once, with these followups.</summary>
    public static TextSequence Sequence(this ExampleScene scene, string text, params BaseOption[] followups) {
        TextSequence sequence = scene.Add<TextSequence>(text);
        sequence.TheSequence.Add(new TextSequence.SequenceItem(0f, null, text));
        sequence.FollowupOptions.AddRange(followups);
        return sequence;
    }

    /// <summary>An option in the scene with this label.</summary>
    public static T Option<T>(this ExampleScene scene, string text) where T : BaseOption, new() {
        T option = scene.Add<T>(text);
        option.OptionText = text;
        return option;
    }

    public static UnityEventOption Option(this ExampleScene scene, string text) => scene.Option<UnityEventOption>(text);
}
