// Stand-in for the Unity engine (not Unity itself): objects, components and behaviours, with only
// the members that the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        public static implicit operator bool(Object o) => o != null && o.Alive;

        /// <summary>
        /// Destruction is immediate here: the object tests false at once and a GameObject leaves
        /// the object list straight away, whereas Unity finishes destruction after the current
        /// Update loop. A destroyed component also stays in its object's list here.
        /// </summary>
        public static void Destroy(Object o)
        {
            o.destroyed = true;
            if (o is GameObject gameObject) {
                Host.objects.Remove(gameObject);
                foreach (var child in gameObject.transform.children.ToList()) {
                    Destroy(child.gameObject);
                }
            }
        }

        public static void DontDestroyOnLoad(Object o) {
            (o as GameObject ?? ((Component)o).gameObject).kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object {
            return Host.Components<T>().FirstOrDefault();
        }

        /// <summary>
        /// Copies only the object's own components, sharing the objects their fields refer to, and
        /// none of its children, whereas Unity clones the whole hierarchy along with its serialized
        /// fields.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent) {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer, active = original.active };
            foreach (var component in original.components.Where(c => !(c is Transform))) {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = parent.position + original.transform.position;
            copy.transform.SetParent(parent);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;

        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>
        /// A new object belongs to the scene being loaded; one made before any scene is loaded is
        /// an asset, such as a prefab, that is never run or shown itself.
        /// </summary>
        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            if (Host.loaded) {
                Host.objects.Add(this);
            }
        }

        internal bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool Kept => kept || (transform.parent != null && transform.parent.gameObject.Kept);

        public T AddComponent<T>() where T : Component, new() {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) {
            active = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal override bool Alive => !destroyed && gameObject.Alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) {
            Host.StartCoroutine(this, routine);
        }
    }
}
