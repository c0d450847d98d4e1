// Plain stand-in of the Unity engine's UI, events and TextMesh Pro components, so that the scripts in src/ run here.
// Nothing is drawn or laid out.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine {
    public class CanvasGroup : Component {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() {
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) {
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.UI {
    public class Graphic : Component {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Image : Graphic { }

    public struct ColorBlock {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
    }

    public class Button : Component {
        public ColorBlock colors { get; set; }
        public UnityEvent onClick { get; private set; } = new UnityEvent();

        /// <summary>The host's click: ignored unless the button is active and no CanvasGroup above it blocks input.</summary>
        public void Click() {
            for (Transform t = transform; t != null; t = t.parent) {
                if (t.GetComponent<CanvasGroup>() is { interactable: false }) return;
            }
            if (gameObject.activeInHierarchy) onClick.Invoke();
        }

        /// <summary>Listeners added at run time are not copied to a clone.</summary>
        internal override Component CloneTo(GameObject go) {
            Button b = (Button)base.CloneTo(go);
            b.onClick = new UnityEvent();
            return b;
        }
    }

    public class Scrollbar : Component {
        public float value { get; set; }
    }

    public class Slider : Component {
        float current;
        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        /// <summary>Setting a different value invokes onValueChanged with it; an equal one does not.</summary>
        public float value {
            get => current;
            set {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace TMPro {
    public class TextMeshProUGUI : Graphic {
        string current = string.Empty;
        int changedIn;

        public string text {
            get => current;
            set {
                current = value;
                changedIn = Host.ended;
            }
        }

        /// <summary>True from a change of text until the frame ends.</summary>
        public bool havePropertiesChanged => changedIn == Host.ended;

        string[] Lines => Regex.Replace(current ?? string.Empty, "<[^>]*>", string.Empty).Split('\n');
        /// <summary>Worked out from the text without its tags: 10 units a character, 20 a line.</summary>
        public float preferredWidth => Lines.Max(l => l.Length) * 10f;
        public float preferredHeight => string.IsNullOrEmpty(current) ? 0f : Lines.Length * 20f;
    }
}
