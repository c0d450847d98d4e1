// Plain stand-in of the Unity engine's values, time, input, application and log, so that the scripts in src/ run here.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public record struct Vector2(float x, float y) {
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
    }

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 zero => default;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
    }

    public record struct Color(float r, float g, float b, float a) {
        public static Color Lerp(Color x, Color y, float t) => new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
    }

    public struct Quaternion {
        public static Quaternion identity => default;
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        /// <summary>t is clamped to 0..1.</summary>
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0f, 1f);
    }

    public static class Random {
        static System.Random generator = new System.Random();
        /// <summary>
        /// The same seed gives other numbers here than in Unity, whose generator is not
        /// System.Random.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>From min up to, not including, max.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time {
        /// <summary>Fixed: every frame the host steps lasts 0.02 simulated seconds.</summary>
        public static float deltaTime => 0.02f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }

    public enum KeyCode {
        /// <summary>
        /// These members count up from 0, unlike Unity, where Space is 32 and Escape 27, so casts
        /// between KeyCode and int give other numbers.
        /// </summary>
        Space, Escape, Mouse1,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
    }

    public static class Input {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    public static class Application {
        /// <summary>True from Host.Load until Quit.</summary>
        public static bool isPlaying { get; internal set; }
        public static void Quit() => isPlaying = false;
    }

    public static class Debug {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class TooltipAttribute : Attribute {
        public TooltipAttribute(string tooltip) { }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute(string header) { }
    }

    public class TextAreaAttribute : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class RequireComponent : Attribute {
        public RequireComponent(Type requiredComponent) { }
    }
}
