/*
 * Covers small helpers: the content fitter, event callbacks and the language toggle. Each test
 * loads the scene, adds the component and reads the result after a host step or a timed run.
 */
using ElvaTra;
using I2.Loc;
using TMPro;
using UnityEngine;
using Xunit;

public class HelperTests {
    [Fact]
    public void FitterSizesFromItsTextOrAnotherTransform() {
        ExampleScene s = Play.Load();
        TextMeshProUGUI text = s.Add<TextMeshProUGUI>("Fitted");
        CustomContentFitter fitter = text.gameObject.AddComponent<CustomContentFitter>();
        RectTransform other = s.Add<RectTransform>("Other");
        other.sizeDelta = new Vector2(300f, 50f);
        (fitter.matchTextHeight, fitter.matchTransformWidth, fitter.rectTransformToMatch) = (true, true, other);
        text.text = "<b>One</b>\nTwo";
        Host.Step();
        Assert.Equal(new Vector2(300f, 40f), fitter.GetComponent<RectTransform>().sizeDelta);

        (fitter.matchTextWidth, fitter.matchTextHeight, fitter.matchTransformWidth, fitter.matchTransformHeight) = (true, false, false, true);
        text.text = "Three";
        Host.Step();
        Assert.Equal(new Vector2(50f, 50f), fitter.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void FitterRefusesTwoSourcesOnOneAxis() {
        ExampleScene s = Play.Load();
        CustomContentFitter fitter = s.Add<CustomContentFitter>("Fitted");
        (fitter.matchTextHeight, fitter.matchTransformHeight, fitter.rectTransformToMatch) = (true, true, s.Canvas.DescriptionScrollViewport);
        // Driving height from both the text and a transform is refused. The error text appears
        // twice, since splitting on it gives three parts, and the size stays zero.
        Assert.Equal(3, Play.Errors(Host.Step).Split("You can't drive the size").Length);
        Assert.Equal(new Vector2(0f, 0f), fitter.GetComponent<RectTransform>().sizeDelta);
    }

    [Fact]
    public void EventCallbackSendsItsMessageInPlayModeOnly() {
        ExampleScene s = Play.Load();
        s.Canvas.AppendToMainText("Text.");
        // Execute sends the named method to its target and clears the text. After Application.Quit
        // the second call does nothing, so the new line stays.
        EventCallback callback = new EventCallback { Target = s.Canvas, MethodName = "ClearMainText" };
        callback.Execute(s.Canvas);
        Host.Step();
        Assert.Empty(s.MainText());
        s.Canvas.AppendToMainText("Again.");
        Application.Quit();
        callback.Execute();
        Host.Step();
        Assert.Single(s.MainText());
    }

    [Theory]
    [InlineData("English", "Beanish", "English")]
    [InlineData("Klingon", "English", "Beanish")]
    public void ToggleLanguageMovesToTheNextLanguageEveryThreeSeconds(string current, string after3, string after6) {
        ExampleScene s = Play.Load();
        LocalizationManager.Languages.Clear();
        LocalizationManager.Languages.AddRange(new[] { "English", "Beanish" });
        LocalizationManager.CurrentLanguage = current;
        s.Add<ToggleLanguage>("Toggle");
        Host.Run(2.9f);
        Assert.Equal(current, LocalizationManager.CurrentLanguage);
        Host.Run(0.2f);
        Assert.Equal(after3, LocalizationManager.CurrentLanguage);
        Host.Run(3f);
        Assert.Equal(after6, LocalizationManager.CurrentLanguage);
    }
}
