// The host's part: loads ExampleScene on the stand-in engine and plays it from commands on standard input, one a
// line (he, she, 1-9, esc, space, quit), printing the screen as text after each.
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

// Builds the scene, loads its Root and runs one simulated second, which is 50 frames of 0.02 s,
// before the first printout. It then reads lines until input ends or the game quits. A recognised
// command becomes a button click or a key tap, followed by five simulated seconds of frames and a
// fresh printout; any other line prints the command list and skips both.
ExampleScene scene = new ExampleScene();
Host.Load(scene.Root);
Host.Run(1f);
Show();
for (string line; Application.isPlaying && (line = Console.ReadLine()) != null;) {
    string command = line.Trim();
    if (command == "he") scene.HeButton.Click();
    else if (command == "she") scene.SheButton.Click();
    else if (command == "quit") scene.QuitButton.Click();
    else if (command == "esc") Tap(KeyCode.Escape);
    else if (command == "space") Tap(KeyCode.Space);
    else if (command.Length == 1 && command[0] >= '1' && command[0] <= '9') Tap(Enum.Parse<KeyCode>("Alpha" + command));
    else {
        Console.WriteLine("Commands: he, she, 1-9, esc, space, quit.");
        continue;
    }
    Host.Run(5f);
    Show();
}

// The press shows in the first Step only and the release in the second, so GetKeyDown and GetKeyUp
// answer true in separate frames.
void Tap(KeyCode key) {
    Host.Press(key);
    Host.Step();
    Host.Release(key);
    Host.Step();
}

void Show() {
    if (!Application.isPlaying) {
        Console.WriteLine("(the game has quit)");
        return;
    }
    TranslationNotification notice = scene.Notice;
    // The notice counts as up while its background's left anchor is below 1.
    bool noticeUp = notice.TranslationNotificationBackground.rectTransform.anchorMin.x < 1f;
    string noticeText = notice.EnglishText.color.a > 0.5f ? notice.EnglishText.text : notice.BeanishText.text;
    Console.WriteLine("==========");
    Console.WriteLine("title: {0} | pause menu: {1} | translation notice: {2}", Up(scene.Canvas.TitlePanel.gameObject.activeSelf),
        Up(scene.Canvas.PauseMenu.activeSelf), noticeUp ? Plain(noticeText) : "hidden");
    Console.WriteLine("room description: " + Plain(scene.Canvas.GeneralDescription.text));
    Print(scene.Canvas.DescriptionScrollContent, "  ");
    Print(scene.Canvas.ChoicePanel, "> ");
}

void Print(Transform panel, string prefix) {
    for (int i = 0; i < panel.childCount; i++) {
        Console.WriteLine(prefix + Plain(panel.GetChild(i).GetComponent<TextMeshProUGUI>().text));
    }
}

static string Up(bool shown) => shown ? "up" : "hidden";

static string Plain(string text) => Regex.Replace(text, "<[^>]*>", string.Empty);
