// Stand-in for Unity's UnityEngine.GameObject (engine stand-in): components, activation, tags, messages, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool m_activeSelf = true;
        internal bool described;          // built from a SceneTable.Prefabs entry: it holds what the entry names, nothing more
        internal bool isPlaceholder;      // a placeholder prefab root: not in the scene, GetComponent<T> adds T
        internal bool autoAdd;            // the root of an instance of a placeholder: GetComponent<T> of a game script adds it
        internal bool dontDestroyOnLoad;
        internal bool dying;              // being destroyed (OnDisable/OnDestroy running)

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
            components.Add(transform);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        /// <summary>
        /// This stub accepts any string as a tag, while Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string tag) => this.tag == tag;

        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            Engine.RefreshActivation(this);
        }

        // In the scene: not part of a placeholder prefab and not destroyed.
        internal bool InScene => !destroyed && !transform.root.gameObject.isPlaceholder;

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => Engine.AddComponent(this, type, false);

        // The string form names a script or engine class (no namespace).
        public Component AddComponent(string className)
        {
            Type t = Engine.FindComponentType(className);
            if (t == null) { Debug.LogError("AddComponent: no component class named " + className, this); return null; }
            return AddComponent(t);
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            // Unity's GetComponent only looks and returns null when the component is missing, but
            // this stub may create one below.
            Component c = FindComponent(type);
            // A placeholder prefab holds the component the game asks of it; so does an instance of one, for the
            // game's own scripts (the prefab would have held them).
            if (c == null && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)
                && ((isPlaceholder && !described) || (autoAdd && Engine.IsGameAssembly(type.Assembly))))
                c = Engine.AddComponent(this, type, true);
            return c;
        }

        public T[] GetComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

        public Component GetComponentInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            Component c = FindComponent(type);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            var list = new List<T>();
            CollectInChildren(list, includeInactive);
            // A placeholder prefab (or an instance of one) holds the component the game asks of it, as with GetComponent.
            if (list.Count == 0 && (isPlaceholder || autoAdd) && GetComponent(typeof(T)) is T added) list.Add(added);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(list, includeInactive);
        }

        // ---- messages ----

        public void SendMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 0);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options, 0);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true, options, 0);

        public void BroadcastMessage(string methodName) => Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, object value) => Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, 1);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Send(this, methodName, null, false, options, 1);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => Engine.Send(this, methodName, value, true, options, 1);

        // ---- shortcut properties (no placeholder adding) ----

        public Animation animation => FindComponent(typeof(Animation)) as Animation;
        public Collider collider => FindComponent(typeof(Collider)) as Collider;
        public ParticleSystem particleSystem => FindComponent(typeof(ParticleSystem)) as ParticleSystem;
        public AudioSource audio => FindComponent(typeof(AudioSource)) as AudioSource;

        // ---- finding ----

        // An active scene object by name, or by path ("a/b"; a leading '/' anchors it at a root).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.name == name && go.activeInHierarchy) return go;
                return null;
            }
            bool anchored = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.name != parts[0] || (anchored && go.transform.parent != null)) continue;
                Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, while Unity throws for a tag that is
        /// not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
