// Stand-in for the game engine: the host's controls (scene loading, frames, input, records).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public struct PlayRecord
    {
        public AudioSource source;
        public string objectName;
        public string clip;
        public float pitch;
        public float volume;
        public double time;
        public bool scheduled;
    }

    public class GuiWindow
    {
        public int id;
        public string title;
        public List<string> labels = new List<string>();
        public List<string> buttons = new List<string>();
    }

    public static class Host
    {
        /// The host's function that creates scene N's objects.
        public static Action<int> SceneBuilder;

        public static int CurrentScene { get; private set; }
        public static bool HasQuit { get; private set; }

        public static List<PlayRecord> Sounds { get; } = new List<PlayRecord>();
        public static List<string> OpenedUrls { get; } = new List<string>();
        public static List<string> Printed { get; } = new List<string>();
        public static List<string> Errors { get; } = new List<string>();

        /// The immediate-GUI windows drawn in the last frame.
        public static List<GuiWindow> Gui { get; private set; } = new List<GuiWindow>();

        public static string PrefsPath
        {
            get { return PlayerPrefs.path; }
            set { PlayerPrefs.Load(value); }
        }

        public static bool CoroutinesWaiting { get { return Engine.AnyWaiting(); } }

        /// True from a scene load until the next frame has run the new scene's Starts.
        public static bool SceneStarting { get; private set; }

        /// Live objects of the current scene, in creation order.
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (var go in Engine.objects.ToArray())
                    if (Engine.IsLive(go)) yield return go;
            }
        }

        internal static int? sceneRequest;
        internal static bool quitRequest;
        internal static string pendingClick;
        internal static readonly Queue<Input.State> inputQueue = new Queue<Input.State>();

        public static void LoadScene(int index)
        {
            sceneRequest = null;
            Engine.DropAll();
            Time.timeSinceLevelLoad = 0f;
            CurrentScene = index;
            SceneStarting = true;
            Engine.building = true;
            try
            {
                SceneBuilder?.Invoke(index);
            }
            finally
            {
                Engine.building = false;
            }
            foreach (var c in Engine.components.ToArray())
                if (!c.awoken && Engine.IsLive(c)) Engine.Awake(c);
        }

        public static void Frame()
        {
            // time and input
            Time.deltaTime = 1f / 60f;
            Time.time += 1f / 60f;
            Time.timeSinceLevelLoad += 1f / 60f;
            AudioSettings.dspTime += 1.0 / 60.0;
            Input.current = inputQueue.Count > 0 ? inputQueue.Dequeue() : Input.State.Empty;

            Engine.RunStarts();                 // pending Starts
            SceneStarting = false;
            Engine.Tick("Update");
            Engine.ResumeCoroutines(false);     // coroutines waiting on null, seconds or a download
            Engine.RunStarts();                 // Starts of objects made this frame

            // immediate GUI
            GUI.BeginFrame();
            Event.current = new Event { type = EventType.Repaint };
            try
            {
                Engine.Tick("OnGUI");
            }
            finally
            {
                Event.current = null;
                Gui = GUI.EndFrame();
            }

            Engine.ResumeCoroutines(true);      // end-of-frame coroutines

            // end of frame
            Input.current = Input.State.Empty;
            pendingClick = null;
            if (sceneRequest.HasValue) LoadScene(sceneRequest.Value);
            if (quitRequest) Quit();
        }

        /// Next frame: a touch begins; the frame after: it ends (and mouse button 0 goes up).
        public static void Tap()
        {
            inputQueue.Enqueue(new Input.State { touchCount = 1, phase = TouchPhase.Began });
            inputQueue.Enqueue(new Input.State { touchCount = 1, phase = TouchPhase.Ended, mouseUp0 = true });
        }

        /// Next frame: Input.GetKeyDown(name) is true.
        public static void KeyDown(string name)
        {
            inputQueue.Enqueue(new Input.State { key = name });
        }

        /// Sets the open on-screen keyboard's text and marks it done (no-op when none is open).
        public static void Type(string text)
        {
            var k = TouchScreenKeyboard.open;
            if (k == null) return;
            k.text = text;
            k.done = true;
        }

        /// The next frame's OnGUI: the immediate-GUI button with this label returns true once.
        public static void Click(string label)
        {
            pendingClick = label;
        }

        public static void Pause()
        {
            Engine.SendToAllLive("OnApplicationPause");
        }

        public static void Quit()
        {
            quitRequest = false;
            Engine.SendToAllLive("OnApplicationQuit");
            PlayerPrefs.Save();
            HasQuit = true;
        }

        /// Marks root (and so all its descendants) as a prefab: out of the scene, no lifecycle.
        public static GameObject MakePrefab(GameObject root)
        {
            root.isPrefab = true;
            return root;
        }

        /// A clean engine for a new run or test.
        public static void Reset()
        {
            Engine.DropAll();
            Engine.building = false;
            CurrentScene = 0;
            HasQuit = false;
            sceneRequest = null;
            quitRequest = false;
            pendingClick = null;
            inputQueue.Clear();
            Input.current = Input.State.Empty;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.timeSinceLevelLoad = 0f;
            Time.timeScale = 1f;
            AudioSettings.dspTime = 0.0;
            AudioSettings.outputSampleRate = 44100;
            Screen.width = 1280;
            Screen.height = 800;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            PlayerPrefs.Clear();
            Sounds.Clear();
            OpenedUrls.Clear();
            Printed.Clear();
            Errors.Clear();
            Gui = new List<GuiWindow>();
            GUI.skin = null;
            Event.current = null;
            TouchScreenKeyboard.open = null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Host.sceneRequest = sceneBuildIndex; }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Host.sceneRequest = sceneBuildIndex; }
    }
}

namespace UnityEngine.EventSystems
{
    /// Placeholder so the scripts' using directive resolves; the stand-in has no event system.
    internal static class Placeholder { }
}
