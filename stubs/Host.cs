// Stand-in for the Unity engine (not Unity itself): the host's side, used by the example and the
// tests in place of Unity's player: scenes in build order, the frame loop, the serializer, and a
// print of what a frame shows.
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
        private const BindingFlags AnyAccess = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        private static readonly List<(MonoBehaviour owner, IEnumerator steps, double resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        private static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        // Scaled game time, for WaitForSeconds.
        private static double clock;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loaded;
        internal static Scene active;
        internal static int? pending;

        /// <summary>
        /// Forgets every scene and object, as a fresh start of the program does.
        /// </summary>
        public static void Reset() {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            scenes.Clear();
            routines.Clear();
            contacts.Clear();
            loaded = false;
            pending = null;
            clock = 0;
            Time.timeScale = 1f;
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void LoadFirst() => Load(0);

        public static void Set(object target, string field, object value) => target.GetType().GetField(field, AnyAccess).SetValue(target, value);

        /// <summary>
        /// One frame, in which a key and a mouse button (0 left, 1 right, at world point x, y) may
        /// go down.
        /// </summary>
        public static void Frame(bool key = false, int button = -1, float x = 0f, float y = 0f) {
            Input.keyDown = key;
            Input.buttonDown = button;
            clock += Time.deltaTime;
            StartNew();
            if (button == 0) {
                // OnMouseDown goes to every enabled collider whose shape holds the point,
                // overlapping ones alike, whereas Unity sends it only to the collider its camera
                // ray hits first.
                foreach (var collider in Colliders().Where(c => c.Distance(new Vector2(x, y)) <= 0f)) {
                    Send(collider.gameObject, "OnMouseDown");
                }
            }
            foreach (var behaviour in Components<MonoBehaviour>().Where(b => b.started)) {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
                    Call(behaviour, "Update");
                }
            }
            foreach (var routine in routines.Where(r => clock >= r.resumeAt - 1e-9).ToList()) {
                Step(routine);
            }
            // Triggers are checked after Update and coroutines and need no Rigidbody2D here. Unity
            // checks them in its physics step before Update and needs a Rigidbody2D on one side. A
            // pair of boxes never meets here, though it would in Unity.
            Touch();
            if (pending is int index) {
                Load(index);
            }
            Input.keyDown = false;
            Input.buttonDown = -1;
        }

        public static string Screen() {
            var screen = new StringBuilder("== " + active.name + "\n");
            foreach (var o in objects.Where(o => o.activeInHierarchy)) {
                foreach (var label in o.components.OfType<TextMeshProUGUI>().Where(l => l.enabled && l.text != "")) {
                    screen.Append("  " + (o.transform.parent != null ? o.transform.parent.name + " > " : "") + label.text + "\n");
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

        internal static List<T> Components<T>() {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        internal static List<Collider2D> Colliders() => Components<Collider2D>().Where(c => c.enabled).ToList();

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) => Step((owner, steps, clock));

        private static void StartNew() {
            foreach (var behaviour in Components<MonoBehaviour>().Where(b => !b.started && b.enabled)) {
                if (behaviour && behaviour.gameObject.activeInHierarchy) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        // Runs a coroutine to its next yield; it ends with its object.
        private static void Step((MonoBehaviour owner, IEnumerator steps, double resumeAt) routine) {
            routines.Remove(routine);
            // Only a destroyed owner ends a coroutine here; Unity also stops it when the owner's
            // object is deactivated.
            if (routine.owner && routine.steps.MoveNext()) {
                routines.Add((routine.owner, routine.steps, clock + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0)));
            }
        }

        // Each pair with a circle in it that starts to overlap is told once, on both sides, until they part.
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

        private static void Load(int index) {
            pending = null;
            objects.Where(o => !o.Kept).ToList().ForEach(Object.Destroy);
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

        // Messages are found by name, whatever their access.
        private static void Call(MonoBehaviour behaviour, string message, params object[] args) {
            behaviour.GetType().GetMethod(message, AnyAccess)?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
