// Stand-in for the Unity engine (UnityEngine): objects, components and the scene tree.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        private string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }
        // No scene is ever unloaded here, so there is nothing to keep alive.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;
        public string tag = "Untagged";
        public RectTransform transform { get; }

        public GameObject(string name) {
            this.name = name;
            // Every GameObject here gets a RectTransform as its transform, where Unity gives a
            // plain Transform to objects made with this constructor.
            transform = AddComponent<RectTransform>();
        }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) {
                // Awake is sent at once even when the object or a parent is inactive; Unity waits
                // until the object is first active.
                PlayerLoop.Add(behaviour);
            }
            return component;
        }
        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => components.FindAll(component => component is T).ConvertAll(component => (T)(object)component).ToArray();
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public RectTransform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Like Unity's default, inactive objects and everything below them are skipped.
        public T[] GetComponentsInChildren<T>() {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }
        private static void Collect<T>(Transform t, List<T> found) {
            if (!t.gameObject.activeInHierarchy) {
                return;
            }
            found.AddRange(t.gameObject.GetComponents<T>());
            foreach (Transform child in t.children) {
                Collect(child, found);
            }
        }
    }

    public class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // A name or a path of names such as "a/b".
        public Transform Find(string path) {
            Transform current = this;
            foreach (string part in path.Split('/')) {
                current = current.children.Find(child => child.name == part);
                if (current == null) {
                    return null;
                }
            }
            return current;
        }
    }

    // Every object here carries one; position is its centre on the screen, where pointers land.
    public class RectTransform : Transform {
        public Rect rect = new Rect(-50, -50, 100, 100);
        /// <summary>
        /// This position is a field of its own that neither localPosition nor the parent changes,
        /// unlike Unity's position, which follows both.
        /// </summary>
        public Vector2 position;
    }

    public class MonoBehaviour : Component {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(routine); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    // Art is not shipped here: a sprite is a blank placeholder known by its name.
    public class Sprite : Object {
        public Sprite(string name) { this.name = name; }
    }

    public class TextAsset : Object {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Camera : Object { }

    public class AudioSource : MonoBehaviour {
        public bool mute;
        /// <summary>
        /// Play only logs the object's name; no clip is played.
        /// </summary>
        public void Play() { Debug.Log("Sound: " + name + (mute ? " (muted)" : "")); }
    }

    public class CanvasGroup : Component {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }
}
