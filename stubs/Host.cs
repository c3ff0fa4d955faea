// Stand-in for the Unity engine (not Unity itself): the host's side, which the example and the tests
// use in place of Unity's player: scenes in build order, the frame loop, the serializer and a print
// of what a frame shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double resumeAt;
        }

        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        // Scaled game time, for WaitForSeconds.
        private static double clock;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loaded;
        internal static Scene active;
        internal static int? pending;

        /// <summary>
        /// Forgets every scene and object, as a fresh start of the program.
        /// </summary>
        public static void Reset() {
            foreach (var o in objects) {
                o.destroyed = true;
            }
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            contacts.Clear();
            loaded = false;
            pending = null;
            clock = 0;
            Time.timeScale = 1f;
        }

        public static void AddScene(string name, Action build) {
            scenes.Add((name, build));
        }

        public static void LoadFirst() {
            Load(0);
        }

        /// <summary>
        /// Sets a serialized field, whatever its access, as Unity's serializer does.
        /// </summary>
        public static void Set(object target, string field, object value) {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// One frame: a key and a mouse button (0 left, 1 right) may go down; a left click at
        /// (x, y) in world units reaches OnMouseDown on the objects whose collider holds it.
        /// </summary>
        public static void Frame(bool key = false, int button = -1, float x = 0f, float y = 0f) {
            Input.keyDown = key;
            Input.buttonDown = button;
            clock += Time.deltaTime;
            StartNew();
            if (button == 0) {
                foreach (var collider in Colliders().Where(c => c.Distance(new Vector2(x, y)) <= 0f)) {
                    Send(collider.gameObject, "OnMouseDown");
                }
            }
            foreach (var behaviour in Behaviours().Where(b => b.started)) {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    Call(behaviour, "Update");
                }
            }
            foreach (var routine in routines.ToList().Where(r => clock >= r.resumeAt - 1e-9)) {
                Step(routine);
            }
            Touch();
            if (pending is int index) {
                Load(index);
            }
            Input.keyDown = false;
            Input.buttonDown = -1;
        }

        /// <summary>
        /// The scene's name, each shown label (after its parent's name where it has one) and each
        /// shown sprite's object, position, facing angle in degrees and sprite name.
        /// </summary>
        public static string Screen() {
            var screen = new StringBuilder("== " + active.name + "\n");
            foreach (var o in objects.Where(o => o.activeInHierarchy)) {
                Transform parent = o.transform.parent;
                foreach (var label in o.components.OfType<TextMeshProUGUI>().Where(l => l.enabled && l.text != "")) {
                    screen.Append("  " + (parent != null ? parent.name + " > " : "") + label.text + "\n");
                }
                foreach (var sprite in o.components.OfType<SpriteRenderer>().Where(s => s.enabled && s.sprite != null)) {
                    Vector3 p = o.transform.position;
                    float facing = (o.transform.angle % 360 + 360) % 360;
                    screen.Append(FormattableString.Invariant($"  {o.name} ({p.x:0.00}, {p.y:0.00}) {facing:0.0}° {sprite.sprite.name}\n"));
                }
            }
            return screen.ToString();
        }

        internal static int IndexOf(string sceneName) => scenes.FindIndex(s => s.name == sceneName);

        internal static List<Collider2D> Colliders() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) {
            Step(new Routine { owner = owner, steps = steps });
        }

        private static List<MonoBehaviour> Behaviours() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>
        /// Start runs once, before the first Update, on active objects only.
        /// </summary>
        private static void StartNew() {
            foreach (var behaviour in Behaviours().Where(b => !b.started && b.enabled)) {
                if (behaviour && behaviour.gameObject.activeInHierarchy) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield; it ends with its object.
        /// </summary>
        private static void Step(Routine routine) {
            routines.Remove(routine);
            if (routine.owner && routine.steps.MoveNext()) {
                routine.resumeAt = clock + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
                routines.Add(routine);
            }
        }

        /// <summary>
        /// Each pair with a circle in it that starts to overlap is told once, on both sides, until
        /// they part.
        /// </summary>
        private static void Touch() {
            var colliders = Colliders();
            var entered = new List<(Collider2D, Collider2D)>();
            contacts.RemoveWhere(pair => !pair.Item1 || !pair.Item2);
            for (int i = 0; i < colliders.Count; ++i) {
                for (int j = i + 1; j < colliders.Count; ++j) {
                    Collider2D a = colliders[i], b = colliders[j];
                    bool overlap = a.gameObject != b.gameObject
                        && (a is CircleCollider2D circle ? b.Distance(circle.transform.position) < circle.worldRadius
                            : b is CircleCollider2D other && a.Distance(other.transform.position) < other.worldRadius);
                    if (!overlap) {
                        contacts.Remove((a, b));
                    } else if (contacts.Add((a, b))) {
                        entered.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in entered.Where(pair => pair.Item1 && pair.Item2)) {
                Send(a.gameObject, "OnTriggerEnter2D", b);
                Send(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        /// <summary>
        /// Every object not kept by DontDestroyOnLoad goes, the scene's build step makes the new
        /// ones, and their Start runs.
        /// </summary>
        private static void Load(int index) {
            pending = null;
            foreach (var o in objects.ToList().Where(o => !o.Kept)) {
                Object.Destroy(o);
            }
            active = new Scene { name = scenes[index].name, buildIndex = index };
            loaded = true;
            scenes[index].build();
            StartNew();
        }

        private static void Send(GameObject target, string message, params object[] args) {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList()) {
                Call(behaviour, message, args);
            }
        }

        /// <summary>
        /// Messages are found by name, whatever their access.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string message, params object[] args) {
            var key = (behaviour.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method)) {
                messages[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
