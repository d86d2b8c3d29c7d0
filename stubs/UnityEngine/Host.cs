// Stands in for the Unity engine (not rebuilt): its frame loop, time, keys, saves, quitting and the
// host's side of it, with which the start builds scenes, runs frames and feeds input.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// What the host does with the engine: registers scenes, runs frames, presses keys, sets
    /// serialized fields and hears the sounds played.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroying = new List<GameObject>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static int frame;
        internal static string loading;
        internal static AsyncOperation loadingOperation;
        internal static Scene activeScene;
        private static readonly Dictionary<string, System.Action> scenes = new Dictionary<string, System.Action>();
        private static readonly List<Routine> routines = new List<Routine>();

        /// <summary>
        /// The names of the clips played, in order, until the host clears it.
        /// </summary>
        public static readonly List<string> Played = new List<string>();

        public static bool Quitting { get; internal set; }

        /// <summary>
        /// What builds the named scene's objects when it loads.
        /// </summary>
        public static void Register(string sceneName, System.Action build) => scenes[sceneName] = build;

        /// <summary>
        /// The key counts as pressed down in the next frame.
        /// </summary>
        public static void Press(KeyCode key) => keys.Add(key);

        /// <summary>
        /// An object kept out of the scene, as a model that Instantiate copies.
        /// </summary>
        public static GameObject Model(string name)
        {
            GameObject model = new GameObject(name) { live = false };
            objects.Remove(model);
            return model;
        }

        /// <summary>
        /// Sets a field, private ones too, as a scene sets what it serialized.
        /// </summary>
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// One frame of Time.fixedDeltaTime: a pending scene load, Start, FixedUpdate, Update,
        /// coroutines, the end of the frame and then the objects destroyed in it.
        /// </summary>
        public static void Frame()
        {
            if (loading != null)
            {
                Load();
            }
            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Running().Where(b => b.started).ToList().ForEach(b => Send(b, "FixedUpdate"));
            Running().Where(b => b.started).ToList().ForEach(b => Send(b, "Update"));
            Resume(false);
            Resume(true);
            foreach (GameObject destroyed in destroying)
            {
                destroyed.transform.parent?.children.Remove(destroyed.transform);
                Drop(destroyed);
            }
            destroying.Clear();
            keys.Clear();
            frame++;
        }

        private static void Load()
        {
            string sceneName = loading;
            loading = null;
            objects.Where(g => g.transform.parent == null && !g.kept).ToList().ForEach(Drop);
            activeScene = new Scene(sceneName);
            if (loadingOperation != null)
            {
                loadingOperation.isDone = true;
                loadingOperation = null;
            }
            scenes.GetValueOrDefault(sceneName)?.Invoke();
        }

        private static void Drop(GameObject gameObject)
        {
            gameObject.live = false;
            objects.Remove(gameObject);
            gameObject.transform.children.ForEach(c => Drop(c.gameObject));
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>());
        }

        private static List<MonoBehaviour> Running()
        {
            return Behaviours().Where(b => b.enabled).ToList();
        }

        /// <summary>
        /// Calls Awake on the scripts of live, active objects that have not had it: called where
        /// scripts are added, objects made or objects shown.
        /// </summary>
        internal static void Wake()
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.awake).ToList())
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Calls the named method of the script, private ones too, where it has one.
        /// </summary>
        internal static void Send(Component component, string message, params object[] arguments)
        {
            try
            {
                component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public int frame;
            public float until;
        }

        /// <summary>
        /// Runs the routine up to its next yield and keeps it while it has more.
        /// </summary>
        internal static void Step(MonoBehaviour owner, IEnumerator steps)
        {
            routines.RemoveAll(r => r.steps == steps);
            if (steps.MoveNext())
            {
                routines.Add(new Routine { owner = owner, steps = steps, frame = frame, until = Time.time + (steps.Current is WaitForSeconds wait ? wait.seconds : 0f) });
            }
        }

        /// <summary>
        /// Goes on with the routines that wait for the end of the frame, or else with those whose
        /// wait has passed; those of objects gone or inactive stop.
        /// </summary>
        private static void Resume(bool endOfFrame)
        {
            routines.RemoveAll(r => !r.owner.gameObject.live || !r.owner.gameObject.activeInHierarchy);
            foreach (Routine routine in routines.Where(r => (r.steps.Current is WaitForEndOfFrame) == endOfFrame && (endOfFrame || (r.frame < frame && Time.time >= r.until))).ToList())
            {
                Step(routine.owner, routine.steps);
            }
        }
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;
        public static float deltaTime => fixedDeltaTime;
        public static float time => Host.frame * fixedDeltaTime;
    }

    public enum KeyCode
    {
        E,
        R
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Host.keys.Contains(key);
    }

    public static class Application
    {
        /// <summary>
        /// Tells the host to stop.
        /// </summary>
        public static void Quit() => Host.Quitting = true;
    }

    /// <summary>
    /// Saves kept in a file of the working folder, so that a new start loads them.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string SaveFile = "PlayerPrefs.txt";
        private static Dictionary<string, string> saved;

        private static Dictionary<string, string> Saved => saved ??= File.Exists(SaveFile)
            ? File.ReadAllLines(SaveFile).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Saved.ContainsKey(key);
        public static int GetInt(string key) => HasKey(key) ? int.Parse(Saved[key], CultureInfo.InvariantCulture) : 0;
        public static float GetFloat(string key) => HasKey(key) ? float.Parse(Saved[key], CultureInfo.InvariantCulture) : 0f;
        public static void SetInt(string key, int value) => Save(() => Saved[key] = value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Save(() => Saved[key] = value.ToString(CultureInfo.InvariantCulture));
        public static void DeleteKey(string key) => Save(() => Saved.Remove(key));
        public static void DeleteAll() => Save(Saved.Clear);

        private static void Save(System.Action change)
        {
            change();
            File.WriteAllLines(SaveFile, Saved.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }
}
