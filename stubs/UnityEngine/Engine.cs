// Stand-in for the Unity engine: the frame loop, scene loading, coroutines, time and the application.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers the scene builders and steps the frames.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int? sceneToLoad;
        internal static bool loading;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly HashSet<(BoxCollider, Rigidbody)> contacts = new HashSet<(BoxCollider, Rigidbody)>();

        /// <summary>
        /// The scripts on active objects, for the host to find the one a player taps.
        /// </summary>
        public static IEnumerable<MonoBehaviour> Scripts
        {
            get { return behaviours.Where(b => b.live).ToList(); }
        }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        /// <summary>
        /// Destroys every object and clears time, input and pending work, so that a new game can start.
        /// </summary>
        public static void Reset()
        {
            foreach (var root in objects.Where(o => o.transform.parent == null).ToList())
                root.DestroyNow();
            routines.Clear();
            doomed.Clear();
            loads.Clear();
            contacts.Clear();
            sceneToLoad = null;
            Time.time = 0;
            Time.timeScale = 1;
            Input.touches = new Touch[0];
            Input.acceleration = Vector3.zero;
        }

        public static void Step(float step)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs once per frame with the frame's own delta. Unity instead runs
                // it on its own fixed timestep, zero or more times per frame.
                Send("FixedUpdate");
                Triggers();
            }
            Send("Update");
            Resume(false);
            Send("LateUpdate");
            Resume(true);
            foreach (var gameObject in doomed.ToList())
                gameObject.DestroyNow();
            doomed.Clear();
            if (sceneToLoad != null)
                Load(sceneToLoad.Value);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.live)
                return null;
            var coroutine = new Coroutine { owner = owner, routine = routine, name = name };
            routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        static void Send(string message)
        {
            foreach (var behaviour in behaviours.ToList())
            {
                if (behaviour.live && !behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                if (behaviour.live)
                    behaviour.Send(message);
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var coroutine in routines.ToList())
                if (!coroutine.done && coroutine.wait is WaitForEndOfFrame == endOfFrame && (endOfFrame || coroutine.frame != Time.frameCount) && coroutine.Ready())
                    coroutine.Step();
            routines.RemoveAll(r => r.done);
        }

        /// <summary>
        /// Sends OnTriggerEnter to the scripts of a trigger box when a Rigidbody's object enters it.
        /// </summary>
        static void Triggers()
        {
            var active = objects.Where(o => o.activeInHierarchy).ToList();
            foreach (var trigger in active.Select(o => o.GetComponent<BoxCollider>()).Where(c => c != null && c.isTrigger))
                foreach (var body in active.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
                {
                    // A body counts as inside only when its object's position lies in the box, and
                    // its own collider size plays no part. Unity's physics tests whether the
                    // volumes overlap. The message also goes only to the trigger's scripts, while
                    // Unity also tells the entering body's scripts.
                    if (!trigger.Contains(body.transform.position))
                        contacts.Remove((trigger, body));
                    else if (contacts.Add((trigger, body)))
                        foreach (var behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
                            behaviour.Send("OnTriggerEnter", body.GetComponent<Collider>());
                }
        }

        /// <summary>
        /// Destroys the roots that DontDestroyOnLoad did not keep and builds the scene; Awake and OnEnable run
        /// once the builder has made all its objects.
        /// </summary>
        static void Load(int index)
        {
            sceneToLoad = null;
            foreach (var root in objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                root.DestroyNow();
            int first = objects.Count;
            loading = true;
            scenes[index]();
            loading = false;
            foreach (var root in objects.GetRange(first, objects.Count - first).Where(o => o.transform.parent == null && o.activeSelf))
                root.Walk(b => b.Enable());
            foreach (var operation in loads)
                operation.isDone = true;
            loads.Clear();
        }
    }

    public static class Time
    {
        public static float time, deltaTime, unscaledDeltaTime, timeScale = 1;
        internal static int frameCount;
    }

    public static class Application
    {
        /// <summary>
        /// Loads the scene at the end of the frame.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.sceneToLoad = index;
        }

        public static AsyncOperation LoadLevelAsync(int index)
        {
            LoadLevel(index);
            var operation = new AsyncOperation();
            Engine.loads.Add(operation);
            return operation;
        }

        public static void OpenURL(string url)
        {
            // Prints the URL instead of opening it, unlike Unity, which opens it in the system
            // browser.
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object wait;
        internal float resumeAt;
        internal int frame;
        internal bool done;

        internal bool Ready()
        {
            if (wait is WaitForSeconds)
                return Time.time >= resumeAt;
            if (wait is WWW www)
                return www.Wait(Time.unscaledDeltaTime);
            if (wait is AsyncOperation operation)
                return operation.isDone;
            if (wait is Coroutine inner)
                return inner.done;
            return true;
        }

        internal void Step()
        {
            frame = Time.frameCount;
            if (!routine.MoveNext())
                done = true;
            else
            {
                wait = routine.Current;
                if (wait is WaitForSeconds seconds)
                    resumeAt = Time.time + seconds.seconds;
            }
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        public bool isDone;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }
}
