// Plain stand-in of the Unity engine's objects, components and frame loop, so that the scripts in src/ run here.
// It keeps the engine's documented rules that the scripts rely on; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public string name;

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        // As in the engine, a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Carried out at the end of the current frame.</summary>
        public static void Destroy(Object obj) {
            if (!Dead(obj)) Host.doomed.Add(obj);
        }

        /// <summary>Clones a GameObject, each component with a copy of its fields, as a new child of parent.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
            // Only a GameObject original works here, and position and rotation are ignored; Unity
            // also accepts a component, cloning its object and returning the copy's component, and
            // places the clone at the given position and rotation.
            GameObject clone = (original as GameObject).Clone(parent);
            if (clone.InScene && clone.activeInHierarchy) Host.Enter(clone);
            return clone as T;
        }

        public static T FindObjectOfType<T>() where T : Object => Host.Live().OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name) {
            this.name = name;
            // A plain new GameObject gets a RectTransform here, while in Unity it gets a plain
            // Transform.
            components.Add(new RectTransform { gameObject = this });
        }

        /// <summary>A RectTransform, as UI objects have.</summary>
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene {
            get {
                Transform t = transform;
                while (t.parent != null) t = t.parent;
                return !destroyed && Host.roots.Contains(t.gameObject);
            }
        }

        public void SetActive(bool value) {
            if (active == value) return;
            active = true;
            List<MonoBehaviour> changed = InScene && activeInHierarchy ? Host.Under(transform).OfType<MonoBehaviour>().ToList() : new List<MonoBehaviour>();
            active = value;
            foreach (MonoBehaviour b in changed) {
                if (value) Host.Wake(b);
                else Host.Call(b, "OnDisable");
            }
        }

        public T AddComponent<T>() where T : Component, new() {
            T c = new T { gameObject = this };
            // As the engine's serializer does, public lists and events start empty rather than null.
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                Type t = f.FieldType;
                if (f.GetValue(c) == null && (typeof(UnityEventBase).IsAssignableFrom(t) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) {
                    f.SetValue(c, Activator.CreateInstance(t));
                }
            }
            components.Add(c);
            if (InScene && activeInHierarchy && c is MonoBehaviour b) Host.Wake(b);
            return c;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        /// <summary>Calls the named method, whatever its access, on each script of this object that has it.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) {
            // options is ignored here; Unity, given RequireReceiver, logs an error when no script
            // on the object has the method.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Host.Call(b, methodName, value);
        }

        internal GameObject Clone(Transform parent) {
            GameObject go = new GameObject(name + "(Clone)") { active = active };
            go.components.Clear();
            foreach (Component c in components) go.components.Add(c.CloneTo(go));
            go.transform.SetParent(parent);
            foreach (Transform child in transform.children) child.gameObject.Clone(go.transform);
            return go;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        internal virtual Component CloneTo(GameObject go) {
            // MemberwiseClone shares list and event fields with the original and leaves references
            // to objects inside the copied tree pointing at the originals. Unity's Instantiate
            // gives the clone its own copies of serialized lists and points such references at the
            // cloned objects.
            Component c = (Component)MemberwiseClone();
            c.gameObject = go;
            return c;
        }
    }

    public class Transform : Component {
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal override Component CloneTo(GameObject go) {
            Transform t = (Transform)base.CloneTo(go);
            t.children = new List<Transform>();
            t.parent = null;
            return t;
        }
    }

    public class RectTransform : Transform {
        public enum Axis { Horizontal, Vertical }

        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector3 anchoredPosition3D { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// Here rect is sizeDelta alone, placed at the origin. In Unity, anchors set apart widen
        /// the rect beyond sizeDelta, and the pivot sets its position.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            Host.Advance(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Host.coroutines.Remove(routine);

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        internal override Component CloneTo(GameObject go) {
            MonoBehaviour b = (MonoBehaviour)base.CloneTo(go);
            b.awoken = b.started = false;
            return b;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>
    /// The host's side, which the engine's player does around the scripts: load a scene, step frames, press keys.
    /// </summary>
    public static class Host {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> doomed = new List<Object>();
        /// <summary>Counts the frames that have ended.</summary>
        internal static int ended;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Unloads the last scene, then loads these objects, their fields already set: every active script gets
        /// Awake and OnEnable, and Start comes with the first frame.
        /// </summary>
        public static void Load(params GameObject[] scene) {
            foreach (GameObject root in roots) Mark(root);
            roots.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Time.frameCount = 0;
            Application.isPlaying = true;
            roots.AddRange(scene);
            foreach (GameObject root in scene) Enter(root);
        }

        /// <summary>One frame of Time.deltaTime: Start, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step() {
            Time.frameCount++;
            foreach (MonoBehaviour b in Behaviours()) {
                if (!b.started && Active(b)) {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in Behaviours()) {
                if (Active(b)) Call(b, "Update");
            }
            foreach (var due in invokes.Where(i => Time.time >= i.at).ToList()) {
                invokes.Remove(due);
                if (due.owner) Call(due.owner, due.method);
            }
            Resume(false);
            foreach (MonoBehaviour b in Behaviours()) {
                if (Active(b)) Call(b, "LateUpdate");
            }
            Resume(true);
            foreach (Object o in doomed) Kill(o);
            doomed.Clear();
            Input.down.Clear();
            Input.up.Clear();
            ended++;
        }

        /// <summary>Steps frames for this many simulated seconds, or until Application.Quit.</summary>
        public static void Run(float seconds) {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && Application.isPlaying; i++) Step();
        }

        /// <summary>Input.GetKeyDown answers true for this key in the next frame only.</summary>
        public static void Press(KeyCode key) => Input.down.Add(key);
        /// <summary>Input.GetKeyUp answers true for this key in the next frame only.</summary>
        public static void Release(KeyCode key) => Input.up.Add(key);

        static bool Active(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;
        static List<MonoBehaviour> Behaviours() => Live().OfType<MonoBehaviour>().ToList();

        internal static List<Component> Live() => roots.SelectMany(r => Under(r.transform)).ToList();

        internal static IEnumerable<Component> Under(Transform t) {
            if (!t.gameObject.activeSelf) return Enumerable.Empty<Component>();
            return t.gameObject.components.Concat(t.children.SelectMany(Under)).ToList();
        }

        internal static void Enter(GameObject root) {
            foreach (MonoBehaviour b in Under(root.transform).OfType<MonoBehaviour>()) Wake(b);
        }

        internal static void Wake(MonoBehaviour b) {
            if (!b.awoken) {
                b.awoken = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        /// <summary>Finds the named method, private ones too, and calls it, if there is one.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] args) {
            if (!methods.TryGetValue((b.GetType(), name), out MethodInfo m)) {
                for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                }
                methods[(b.GetType(), name)] = m;
            }
            if (m == null) return;
            try {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Advance(Coroutine c) {
            if (!c.routine.MoveNext()) {
                coroutines.Remove(c);
                return;
            }
            c.frame = Time.frameCount;
            // Any yield other than WaitForSeconds resumes in the next frame here, a yielded
            // Coroutine included; Unity waits for a yielded coroutine to finish.
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>A coroutine goes on in a later frame than it yielded in, or at this frame's end; it stops with its object.</summary>
        static void Resume(bool endOfFrame) {
            foreach (Coroutine c in coroutines.ToList()) {
                if (!coroutines.Contains(c)) continue;
                if (!Active(c.owner)) {
                    coroutines.Remove(c);
                } else if (c.routine.Current is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < Time.frameCount && Time.time >= c.until) {
                    Advance(c);
                }
            }
        }

        static void Kill(Object o) {
            if (o is Component c) c.gameObject.components.Remove(c);
            if (o is GameObject g) {
                g.transform.parent?.children.Remove(g.transform);
                roots.Remove(g);
            }
            Mark(o);
        }

        static void Mark(Object o) {
            o.destroyed = true;
            if (o is GameObject g) {
                foreach (Component c in g.components) c.destroyed = true;
                foreach (Transform t in g.transform.children) Mark(t.gameObject);
            }
        }
    }
}
