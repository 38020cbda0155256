// Plain stand-in for the Unity engine: the frame loop, messages, coroutines, circle triggers,
// input and scene loading, with what the host needs to run them. The host registers how each scene
// is built, marks prefabs as assets, sets the input and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        static int frame;
        internal static string nextScene;

        public static string sceneName { get; private set; }

        public static void AddScene(string name, Action build)
        {
            sceneBuilders[name] = build;
        }

        /// <summary>
        /// Takes a prefab out of the scene: it and its children get no messages, only its copies do.
        /// </summary>
        public static void MakeAsset(GameObject prefab)
        {
            roots.Remove(prefab);
        }

        /// <summary>
        /// Triggers, Start, Update, coroutines, then the time step and a scene load asked for in the
        /// frame.
        /// </summary>
        public static void Frame()
        {
            Triggers();
            for (List<MonoBehaviour> fresh; (fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0;)
            {
                foreach (MonoBehaviour behaviour in fresh)
                {
                    if (Live(behaviour))
                    {
                        behaviour.started = true;
                        Send(behaviour, "Start");
                    }
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Live(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!Live(routine.owner))
                {
                    routines.Remove(routine);
                }
                else if (frame >= routine.resumeFrame)
                {
                    Step(routine);
                }
            }
            frame++;
            Input.EndFrame();
            if (nextScene != null)
            {
                LoadNextScene();
            }
        }

        internal static void Awake(GameObject root)
        {
            foreach (MonoBehaviour behaviour in root.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                Send(behaviour, "Awake");
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        /// <summary>
        /// null waits one frame, WaitForSeconds as many frames as make up its time.
        /// </summary>
        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            int frames = routine.body.Current is WaitForSeconds wait ? (int)Math.Ceiling(wait.seconds / Time.deltaTime - 0.001) : 1;
            routine.resumeFrame = frame + frames;
        }

        static void LoadNextScene()
        {
            foreach (GameObject gameObject in Objects())
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(component => component.destroyed = true);
            }
            roots.Clear();
            sceneName = nextScene;
            nextScene = null;
            sceneBuilders[sceneName]();
            foreach (GameObject root in roots.ToArray())
            {
                Awake(root);
            }
        }

        /// <summary>
        /// Stay for each overlap of two circles on different objects, Exit once for an overlap of
        /// the last frame that is gone.
        /// </summary>
        static void Triggers()
        {
            List<CircleCollider2D> colliders = Objects().SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(Live).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            foreach (CircleCollider2D a in colliders)
            {
                foreach (CircleCollider2D b in colliders)
                {
                    Vector3 apart = a.transform.position - b.transform.position;
                    float reach = a.radius + b.radius;
                    if (a.gameObject != b.gameObject && apart.x * apart.x + apart.y * apart.y <= reach * reach)
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach ((CircleCollider2D a, CircleCollider2D b) in now)
            {
                SendToObject(a.gameObject, "OnTriggerStay2D", b);
            }
            foreach ((CircleCollider2D a, CircleCollider2D b) in touching.Where(pair => !now.Contains(pair)))
            {
                SendToObject(a.gameObject, "OnTriggerExit2D", b);
            }
            touching = now;
        }

        static void SendToObject(GameObject gameObject, string message, Collider2D other)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (Live(behaviour))
                {
                    Send(behaviour, message, other);
                }
            }
        }

        /// <summary>
        /// Finds the message by name, private ones too, as Unity does.
        /// </summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        static bool Live(Component component) => component && component.gameObject.activeInHierarchy;

        static List<MonoBehaviour> Behaviours() => Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static List<GameObject> Objects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                CollectObjects(root.transform, all);
            }
            return all;
        }

        static void CollectObjects(Transform from, List<GameObject> all)
        {
            all.Add(from.gameObject);
            foreach (Transform child in from.children)
            {
                CollectObjects(child, all);
            }
        }
    }

    public enum KeyCode
    {
        F,
        UpArrow,
        DownArrow,
        LeftArrow,
        RightArrow,
    }

    /// <summary>
    /// Reads what the host sets: held keys until it changes them, a key press or a click for one
    /// frame.
    /// </summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static bool clicked;

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        public static bool GetMouseButtonDown(int button) => button == 0 && clicked;

        public static void Hold(params KeyCode[] keys)
        {
            held.Clear();
            held.UnionWith(keys);
        }

        public static void Press(KeyCode key)
        {
            pressed.Add(key);
        }

        public static void Click()
        {
            clicked = true;
        }

        internal static void EndFrame()
        {
            pressed.Clear();
            clicked = false;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is built at the end of this frame, from the builder the host registered.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.nextScene = sceneName;
        }
    }
}
