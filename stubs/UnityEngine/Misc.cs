// Stand-in for the game engine: time, screen, value types, input, keyboard, application and system info.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class AudioSettings
    {
        public static double dspTime { get; internal set; }
        public static int outputSampleRate { get; set; } = 44100;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 800;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Mathf
    {
        public static float Floor(float f) { return (float)Math.Floor(f); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) { }
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f, 1f); } }

        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
        public WaitForEndOfFrame() { }
    }

    public enum EventType { Repaint, Layout }

    public class Event
    {
        public static Event current { get; internal set; }
        public EventType type { get; set; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        public Texture2D(string name) { this.name = name; }
    }

    public class GUISkin : Object
    {
        public GUISkin(string name) { this.name = name; }
    }

    public class ParticleEmitter : Component
    {
        public int emitCount;
        /// <summary>
        /// Only counts calls in this stub, while Unity's legacy emitter spawns particles.
        /// </summary>
        public void Emit() { emitCount++; }
    }

    public class Camera : Behaviour
    {
        public int renderCount;
        /// <summary>
        /// Only counts calls here, unlike Unity, which renders the camera's view.
        /// </summary>
        public void Render() { renderCount++; }
    }

    // ---- input ----

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal class State
        {
            internal static readonly State Empty = new State();
            internal int touchCount;
            internal TouchPhase phase;
            internal bool mouseUp0;
            internal string key;
        }

        internal static State current = State.Empty;

        public static int touchCount { get { return current.touchCount; } }

        public static Touch[] touches
        {
            get
            {
                var list = new Touch[current.touchCount];
                for (int i = 0; i < list.Length; i++) list[i].phase = current.phase;
                return list;
            }
        }

        public static bool GetKeyDown(string name) { return current.key != null && current.key == name; }

        /// <summary>
        /// Only button 0 can report a release in this stub, while Unity also reports buttons 1 and
        /// 2.
        /// </summary>
        public static bool GetMouseButtonUp(int button) { return button == 0 && current.mouseUp0; }
    }

    public enum TouchScreenKeyboardType { Default }

    public class TouchScreenKeyboard
    {
        internal static TouchScreenKeyboard open;

        public string text { get; set; }
        public bool done { get; internal set; }
        public bool active { get; set; }

        TouchScreenKeyboard() { }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection,
                                               bool multiline, bool secure, bool alert, string textPlaceholder)
        {
            // All arguments but text are ignored here and no on-screen keyboard appears, unlike
            // Unity, which shows one on devices that have it.
            open = new TouchScreenKeyboard { text = text ?? "", done = false, active = true };
            return open;
        }
    }

    // ---- application ----

    public enum RuntimePlatform { WindowsEditor, LinuxPlayer, Android }

    public static class Application
    {
        static readonly byte[] BlankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x02, 0x00, 0x00, 0x00, 0x90, 0x77, 0x53,
            0xDE, 0x00, 0x00, 0x00, 0x0C, 0x49, 0x44, 0x41, 0x54, 0x78, 0x9C, 0x63, 0xF8, 0xFF, 0xFF, 0x3F,
            0x00, 0x05, 0xFE, 0x02, 0xFE, 0x0D, 0xEF, 0x46, 0xB8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E,
            0x44, 0xAE, 0x42, 0x60, 0x82
        };

        /// <summary>
        /// Fixed to the Linux player here, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>
        /// Records the address for the host instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

        public static void Quit() { Host.quitRequest = true; }

        /// Writes a 1x1 white PNG at that path (relative to the working folder).
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // Ignores superSize and writes fixed bytes rather than the rendered screen, unlike
            // Unity, which captures what was drawn.
            File.WriteAllBytes(filename, BlankPng);
        }
    }

    public static class SystemInfo
    {
        static string id;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    byte[] source = File.Exists("/etc/machine-id")
                        ? File.ReadAllBytes("/etc/machine-id")
                        : Encoding.UTF8.GetBytes(Environment.MachineName);
                    id = Convert.ToHexString(SHA1.HashData(source)).ToLowerInvariant();
                }
                return id;
            }
        }
    }
}
