// Stand-in for the Unity engine: the frame loop, time, input and scenes, and the host's side of
// them (the scenes it registers, the keys held each frame, the clips played).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> ms_objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> ms_scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> ms_methods = new Dictionary<(Type, string), MethodInfo>();
        private static List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> ms_routines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static string ms_pendingScene;
        private static bool ms_inFrame;

        public static readonly List<AudioClip> played = new List<AudioClip>();
        public static string scene { get; private set; }

        public static void Register(string sceneName, Action build) { ms_scenes[sceneName] = build; }

        /// <summary>
        /// One frame: Start for the scripts new to it, then Update, then the coroutines due; what
        /// comes into play during the frame takes part from the next one.
        /// </summary>
        public static void Frame(float deltaTime, ICollection<string> keys, float mouseX, float mouseY)
        {
            Time.deltaTime = deltaTime;
            Time.ms_time += deltaTime;
            Input.setFrame(keys, mouseX, mouseY);
            ms_inFrame = true;
            var routines = ms_routines.ToArray();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in ms_objects.ToArray())
            {
                if (gameObject.activeInHierarchy)
                {
                    behaviours.AddRange(gameObject.GetComponents<MonoBehaviour>());
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.m_started && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.m_started = true;
                    call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    call(behaviour, "Update");
                }
            }
            foreach (var routine in routines)
            {
                bool alive = routine.owner.gameObject.activeInHierarchy;
                if (!alive || Time.ms_time >= routine.resumeAt)
                {
                    ms_routines.Remove(routine);
                    if (alive)
                    {
                        startCoroutine(routine.owner, routine.routine);
                    }
                }
            }
            ms_inFrame = false;
            if (ms_pendingScene != null)
            {
                loadScene(ms_pendingScene);
            }
        }

        internal static void loadScene(string sceneName)
        {
            ms_pendingScene = sceneName;
            if (!ms_inFrame)
            {
                ms_pendingScene = null;
                ms_objects = new List<GameObject>();
                ms_routines = new List<(MonoBehaviour, IEnumerator, double)>();
                scene = sceneName;
                ms_scenes[sceneName]();
            }
        }

        // Runs the routine to its next yield.
        internal static void startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                float wait = routine.Current is WaitForSeconds seconds ? seconds.m_seconds : 0;
                ms_routines.Add((owner, routine, Time.ms_time + wait));
            }
        }

        // Scripts' Awake, Start and Update, whatever their access.
        internal static void call(MonoBehaviour behaviour, string methodName)
        {
            Type type = behaviour.GetType();
            if (!ms_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                ms_methods[(type, methodName)] = method;
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        internal static double ms_time;

        public static float deltaTime { get; internal set; }
        public static float time => (float)ms_time;
    }

    /// <summary>
    /// Keys by Unity's names; down and up are worked out against the frame before.
    /// </summary>
    public static class Input
    {
        private static HashSet<string> ms_held = new HashSet<string>();
        private static HashSet<string> ms_previous = new HashSet<string>();
        private static float ms_mouseX;
        private static float ms_mouseY;

        public static bool GetKey(string name) => ms_held.Contains(name);
        public static bool GetKeyDown(string name) => ms_held.Contains(name) && !ms_previous.Contains(name);
        public static bool GetKeyUp(string name) => !ms_held.Contains(name) && ms_previous.Contains(name);
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? ms_mouseX : axisName == "Mouse Y" ? ms_mouseY : 0;

        internal static void setFrame(ICollection<string> keys, float mouseX, float mouseY)
        {
            ms_previous = ms_held;
            ms_held = new HashSet<string>(keys);
            ms_mouseX = mouseX;
            ms_mouseY = mouseY;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// LoadScene takes effect after the current frame: the old scene's objects stop for good and
    /// the scene that the host registered under that name is built.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.loadScene(sceneName); }
    }
}
