/*
 * Tests the translation dictionary's parsing, lookup, translation and sorting, the notice that
 * announces each newly translated key term, and the glossary's panel shift. ParseString wraps text
 * in a Standard style and styles bracketed terms Major or Minor by their capital, in Beanish until
 * translated and in English after. Notices queue and slide in, cross-fade from Beanish to English,
 * then slide out one at a time.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class LanguageTests {
    [Fact]
    public void ParseStringStylesTermsByStateThenFillsVariablesInsideStandard() {
        ExampleScene s = Play.Load();
        s.Dictionary.ReplacementVariables[0].Value = "[Shop]";
        // The variable tag is replaced after terms are styled, so its bracketed value stays
        // literal.
        Assert.Equal("<style=Standard><style=MajorBeanish>Glorp</style> <style=MinorBeanish>zib</style> [Shop]</style>",
            s.Dictionary.ParseString("[Mall] [shop] <BeanHeSheLower>"));
        s.Dictionary.TranslateTerm("Mall");
        s.Dictionary.TranslateTerm("Shop");
        Assert.Equal("<style=Standard><style=MajorEnglish>mall</style> <style=MinorEnglish>Shop</style></style>",
            s.Dictionary.ParseString("[mall] [Shop]"));
    }

    [Fact]
    public void LookupTableKeepsTheFirstOfADuplicateAndLogsIt() {
        TranslationTerm second = new TranslationTerm { English = "Mall", EnglishLower = "mall", Beanish = "Other", BeanishLower = "other" };
        // When Mall appears twice, the first entry (Glorp) is kept and the error names the
        // duplicate.
        string errors = Play.Errors(() => Play.Load(x => x.Dictionary.LanguageTerms.Add(second)));
        Assert.Contains("two instances of Mall", errors);
        Assert.Equal("Glorp", TranslationDictionary.Reference.LookupDictionary["Mall"].Beanish);
    }

    [Fact]
    public void TranslateTermLogsUnknownIgnoresRepeatsAndNotifiesKeyTermsOnly() {
        ExampleScene s = Play.Load();
        Assert.Contains("Moon was not in the dictionary.", Play.Errors(() => s.Dictionary.TranslateTerm("Moon")));
        s.Dictionary.TranslateTerm("Shop");
        // Shop raises no notice, so the panel stays at anchor 1. Mall shows at 0.83 and its repeat
        // adds nothing; by 12 s the notice has left, after one sound in all.
        Host.Run(2f);
        Assert.Equal(1f, s.Notice.TranslationNotificationBackground.rectTransform.anchorMin.x);
        s.Dictionary.TranslateTerm("Mall");
        s.Dictionary.TranslateTerm("Mall");
        Host.Run(2f);
        Assert.Equal(0.83f, s.Notice.TranslationNotificationBackground.rectTransform.anchorMin.x);
        Host.Run(8f);
        Assert.Equal(1f, s.Notice.TranslationNotificationBackground.rectTransform.anchorMin.x);
        Assert.Single(s.Audio.SFXAudioSources.SelectMany(a => a.OneShots));
    }

    [Fact]
    public void SortTermListOrdersByEnglish() {
        ExampleScene s = Play.Load();
        s.Dictionary.LanguageTerms.Insert(0, new TranslationTerm { English = "Toy" });
        s.Dictionary.SortTermList();
        Assert.Equal(new[] { "Mall", "Shop", "Toy" }, s.Dictionary.LanguageTerms.Select(t => t.English));
    }

    [Fact]
    public void NoticeSlidesInBeanishCrossfadesToEnglishAndSlidesOutOneAtATime() {
        Color blue = new Color(0.2f, 0.4f, 0.6f, 1f), red = new Color(1f, 0f, 0f, 1f);
        ExampleScene s = Play.Load(x => (x.Notice.TranslationNotificationBackground.color, x.Notice.EnglishText.color) = (blue, red));
        TranslationNotification n = s.Notice;
        RectTransform notice = n.TranslationNotificationBackground.rectTransform;
        // Checks position, background alpha and Beanish alpha. English alpha is 1 minus the
        // Beanish alpha while a notice is set and 0 when none is.
        void Shown(float anchor, float x, float background, float beanish, string texts) {
            Assert.Equal((new Vector2(anchor, 0.35f), new Vector2(anchor, 0.35f), new Vector3(x, -15f, 0f)), (notice.anchorMin, notice.anchorMax, notice.anchoredPosition3D));
            Assert.Equal((blue with { a = background }, red with { a = beanish }, red with { a = texts == null ? 0f : 1f - beanish }),
                (n.TranslationNotificationBackground.color, n.BeanishText.color, n.EnglishText.color));
            Assert.Equal(texts ?? "|", Play.Plain(n.BeanishText.text + "|" + n.EnglishText.text));
        }
        Shown(1f, 450f, 0f, 0f, null);
        n.ProcessNotification("Mall", "Glorp");
        // Two notices are queued, and only Mall's shows first.
        n.ProcessNotification("Shop", "Zib");
        Host.Run(0.4f);
        // At 0.4 s both texts are opaque but the panel still sits off-screen at anchor 1, x 450.
        Shown(1f, 450f, 1f, 1f, "Glorp|Mall");
        Host.Run(0.2f);
        // The sound plays on SFX source 1 as the slide begins.
        Assert.Equal(new[] { n.NotificationSound }, s.Audio.SFXAudioSources[1].OneShots);
        Assert.InRange(notice.anchorMin.x, 0.84f, 0.99f);
        Host.Run(0.6f);
        Shown(0.83f, 0f, 1f, 1f, "Glorp|Mall");

        // Moving the visible position while the notice is shown snaps it there at once.
        n.ChangeVisiblePosition(new Vector3(5f, -15f, 0f), new Vector2(0.66f, 0.35f), new Vector2(0.66f, 0.35f));
        Shown(0.66f, 5f, 1f, 1f, "Glorp|Mall");
        Host.Run(1.6f);
        Shown(0.66f, 5f, 1f, 0f, "Glorp|Mall");
        Host.Run(3.5f);
        Shown(0.66f, 5f, 1f, 0f, "Glorp|Mall");
        Host.Run(1f);
        // The Beanish text has faded out by 2.8 s, and Mall is held through 6.3 s; by 7.3 s Shop's
        // notice starts again off-screen.
        Shown(1f, 450f, 1f, 1f, "Zib|Shop");
    }

    [Fact]
    public void VisiblePositionDoesNotSnapWhileHiddenOrSliding() {
        ExampleScene s = Play.Load();
        RectTransform notice = s.Notice.TranslationNotificationBackground.rectTransform;
        Vector2 glossary = new Vector2(0.66f, 0.35f);
        // While hidden, the notice ignores the new position; mid-slide it does not snap but
        // finishes at that position.
        s.Notice.ChangeVisiblePosition(new Vector3(0f, -15f, 0f), glossary, glossary);
        Assert.Equal(1f, notice.anchorMin.x);
        s.Notice.ProcessNotification("Mall", "Glorp");
        Host.Run(0.6f);
        float sliding = notice.anchorMin.x;
        s.Notice.ChangeVisiblePosition(new Vector3(0f, -15f, 0f), glossary, glossary);
        Assert.Equal(sliding, notice.anchorMin.x);
        Host.Run(0.6f);
        Assert.Equal(glossary, notice.anchorMin);
    }

    [Fact]
    public void GlossaryShiftsThePanelsSwapsTheButtonsAndListsKeyTerms() {
        DictionaryShift glossary = null;
        ExampleScene s = Play.Load(x => {
            glossary = x.Add<DictionaryShift>("Glossary");
            glossary.TermsText = x.Add<TextMeshProUGUI>("Terms", glossary);
            glossary.DefinitionsText = x.Add<TextMeshProUGUI>("Definitions", glossary);
            glossary.TopPanel = x.Add<RectTransform>("Top");
            glossary.BottomPanel = x.Add<RectTransform>("Bottom");
            glossary.TopPanel.anchorMin = new Vector2(0f, 0.6f);
            glossary.OpenDictButton = x.Add<RectTransform>("Open").gameObject;
            glossary.CloseDictButton = x.Add<RectTransform>("Close").gameObject;
            glossary.CloseDictButton.SetActive(false);
            (glossary.ShuffledAnchorMinX, glossary.ShuffledAnchorMaxX, glossary.ShuffledPivotX) = (0.2f, 0.7f, 0.1f);
            (glossary.NormalAnchorMinX, glossary.NormalAnchorMaxX, glossary.NormalPivotX) = (0f, 1f, 0.5f);
            glossary.gameObject.SetActive(false);
        });
        // The glossary lists key terms only: translated Up as Ak, and Mall as Glorp with "???"
        // while untranslated.
        s.Dictionary.LanguageTerms.Add(new TranslationTerm { English = "Up", Beanish = "Ak", KeyTerm = true, Translated = true });
        void Shown(float min, float max, float pivot, bool open) {
            foreach (RectTransform panel in new[] { glossary.TopPanel, glossary.BottomPanel }) {
                Assert.Equal((min, max, pivot), (panel.anchorMin.x, panel.anchorMax.x, panel.pivot.x));
            }
            Assert.Equal(0.6f, glossary.TopPanel.anchorMin.y);
            Assert.Equal((!open, open), (glossary.OpenDictButton.activeSelf, glossary.CloseDictButton.activeSelf));
        }

        // Enabling moves both panels to the shuffled x values, keeps the top panel's y, shows
        // Close, and sends notices to 0.66.
        glossary.gameObject.SetActive(true);
        Shown(0.2f, 0.7f, 0.1f, true);
        Assert.Equal("Ak\nGlorp\n", Play.Plain(glossary.TermsText.text).Replace("\r", ""));
        Assert.Equal("Up\n???\n", Play.Plain(glossary.DefinitionsText.text).Replace("\r", ""));
        s.Notice.ProcessNotification("Mall", "Glorp");
        Host.Run(1.5f);
        Assert.Equal(0.66f, s.Notice.TranslationNotificationBackground.rectTransform.anchorMin.x);

        // Disabling restores the normal x values and the 0.83 notice anchor.
        glossary.gameObject.SetActive(false);
        Shown(0f, 1f, 0.5f, false);
        Assert.Equal(0.83f, s.Notice.TranslationNotificationBackground.rectTransform.anchorMin.x);
    }
}
