/*
 * Queues pairs of English and Beanish strings and shows them one at a time as a sliding UI
 * notification. ProcessNotification appends to two parallel lists, and Update starts the Notifying
 * coroutine for the oldest pair whenever none is running. Each run waits, plays a sound, slides
 * the panel in from the right, cross-fades from the Beanish text to the English text, then slides
 * back out. The notifying, visible and inTransit flags let ChangeVisiblePosition snap a resting
 * panel to a new place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TranslationNotification : MonoBehaviour {

    public float NotificationDelay;
    public float SlideInTime;
    public float BeanishWaitTime;
    public float TextFadeTime;
    public float EnglishWaitTime;
    public float SlideOutTime;
    public AudioClip NotificationSound;

    public Image TranslationNotificationBackground;
    public TextMeshProUGUI EnglishText;
    public TextMeshProUGUI BeanishText;

    private Color backgroundFadedOut;
    private Color backgroundFadedIn;
    private Color textFadedOut;
    private Color textFadedIn;

    private Vector3 hiddenPosition;
    private Vector2 hiddenMinAnchor;
    private Vector2 hiddenMaxAnchor;

    private Vector3 visiblePosition;
    private Vector2 visibleMinAnchor;
    private Vector2 visibleMaxAnchor;

    private bool inTransit;
    private bool notifying;
    private bool visible;

    private List<string> englishToProcess;
    private List<string> beanishToProcess;

    private Coroutine notificationCoroutine;

    /// <summary>
    /// Takes the inspector colours as the faded-in look and derives alpha-0 copies; both texts use
    /// the English text's colour.
    /// </summary>
    private void Awake() {
        backgroundFadedIn = TranslationNotificationBackground.color;
        backgroundFadedOut = new Color(backgroundFadedIn.r, backgroundFadedIn.g, backgroundFadedIn.b, 0f);

        textFadedIn = EnglishText.color;
        textFadedOut = new Color(textFadedIn.r, textFadedIn.g, textFadedIn.b, 0f);

        notifying = false;
        visible = false;

        // The hidden and visible poses differ only in anchor x (1 against 0.83) and x offset (450
        // against 0), so slides are horizontal.
        hiddenPosition = new Vector3(450f, -15f, 0f);
        hiddenMinAnchor = new Vector2(1f, 0.35f);
        hiddenMaxAnchor = new Vector2(1f, 0.35f);

        visiblePosition = new Vector3(0f, -15f, 0f);
        visibleMinAnchor = new Vector2(.83f, 0.35f);
        visibleMaxAnchor = new Vector2(.83f, 0.35f);

        TranslationNotificationBackground.color = backgroundFadedOut;
        EnglishText.color = textFadedOut;
        BeanishText.color = textFadedOut;
        MoveNotification(hiddenPosition, hiddenMinAnchor, hiddenMaxAnchor);

        englishToProcess = new List<string>();
        beanishToProcess = new List<string>();
    }

    /// <summary>
    /// The lists must stay equal in length because Update removes index 0 from both together.
    /// </summary>
    public void ProcessNotification(string english, string beanish) {
        englishToProcess.Add(english);
        beanishToProcess.Add(beanish);

        if(englishToProcess.Count != beanishToProcess.Count) {
            Debug.LogError("[englishToProcess] and [beanishToProcess] counts are not equal");
        }
    }

    void Update() {
        // StartCoroutine runs Notifying up to its first yield, which sets notifying at once, so
        // only one pair starts at a time.
        if(englishToProcess.Count > 0 && beanishToProcess.Count > 0 && !notifying) {
            StartCoroutine(Notifying(englishToProcess[0], beanishToProcess[0]));
            englishToProcess.RemoveAt(0);
            beanishToProcess.RemoveAt(0);
        }
    }

    /// <summary>
    /// The panel starts opaque but parked off-screen, showing Beanish at full alpha and English
    /// invisible.
    /// </summary>
    private IEnumerator Notifying(string english, string beanish) {
        notifying = true;
        visible = false;

        TranslationNotificationBackground.color = backgroundFadedIn;

        EnglishText.color = textFadedOut;
        EnglishText.text = $"<style=MajorEnglish>{english}</style>";
        BeanishText.color = textFadedIn;
        BeanishText.text = $"<style=MajorBeanish>{beanish}</style>";

        MoveNotification(hiddenPosition, hiddenMinAnchor, hiddenMaxAnchor);

        yield return new WaitForSeconds(NotificationDelay);

        AudioManager.Reference.PlaySFX(NotificationSound);

        inTransit = true;
        visible = true;
        float tracker = 0f;
        // The last frame can push tracker past SlideInTime, but Lerp clamps t to 1, so the panel
        // ends exactly on the visible pose.
        while(tracker < SlideInTime) {
            tracker += Time.deltaTime;
            MoveNotification(Vector3.Lerp(hiddenPosition, visiblePosition, tracker / SlideInTime), Vector2.Lerp(hiddenMinAnchor, visibleMinAnchor, tracker / SlideInTime), Vector2.Lerp(hiddenMaxAnchor, visibleMaxAnchor, tracker / SlideInTime));
            yield return null;
        }
        inTransit = false;

        yield return new WaitForSeconds(BeanishWaitTime);
        tracker = 0f;
        // The two fades are mirrored: at half of TextFadeTime both texts sit at half alpha.
        while(tracker < TextFadeTime) {
            tracker += Time.deltaTime;
            BeanishText.color = Color.Lerp(textFadedIn, textFadedOut, tracker / TextFadeTime);
            EnglishText.color = Color.Lerp(textFadedOut, textFadedIn, tracker / TextFadeTime);
            yield return null;
        }

        yield return new WaitForSeconds(EnglishWaitTime);

        // visible is cleared before the exit, so ChangeVisiblePosition stops snapping from here
        // on.
        inTransit = true;
        visible = false;
        tracker = 0f;
        while(tracker < SlideOutTime) {
            tracker += Time.deltaTime;
            MoveNotification(Vector3.Lerp(visiblePosition, hiddenPosition, tracker / SlideOutTime), Vector2.Lerp(visibleMinAnchor, hiddenMinAnchor, tracker / SlideOutTime), Vector2.Lerp(visibleMaxAnchor, hiddenMaxAnchor, tracker / SlideOutTime));
            yield return null;
        }
        inTransit = false;

        // This lets the next Update start the following queued pair.
        notifying = false;
    }

    /// <summary>
    /// Always stores the new resting pose for later slides, but moves the panel now only while it
    /// rests fully slid in.
    /// </summary>
    public void ChangeVisiblePosition(Vector3 newPosition, Vector2 newMinAnchor, Vector2 newMaxAnchor) {
        visiblePosition = newPosition;
        visibleMinAnchor = newMinAnchor;
        visibleMaxAnchor = newMaxAnchor;

        if(!inTransit && visible && notifying) {
            MoveNotification(visiblePosition, visibleMinAnchor, visibleMaxAnchor);
        }
    }

    /// <summary>
    /// anchoredPosition3D is an offset from the anchors, so a pose needs all three values set.
    /// </summary>
    private void MoveNotification(Vector3 pos, Vector2 minAnchor, Vector2 maxAnchor) {
        TranslationNotificationBackground.rectTransform.anchorMin = minAnchor;
        TranslationNotificationBackground.rectTransform.anchorMax = maxAnchor;
        TranslationNotificationBackground.rectTransform.anchoredPosition3D = pos;
    }

}
