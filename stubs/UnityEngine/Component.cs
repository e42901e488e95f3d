// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine stand-in): Invoke and coroutines included.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        // The object a component is being created for; its constructor picks it up, so gameObject is set
        // even while the game's own constructor runs.
        [ThreadStatic] internal static GameObject s_creatingFor;

        internal GameObject go;

        public Component()
        {
            go = s_creatingFor;
            s_creatingFor = null;
        }

        internal Component(GameObject owner) { go = owner; }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object value) => go.BroadcastMessage(methodName, value);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => go.BroadcastMessage(methodName, value, options);

        // Shortcut properties (no placeholder adding).
        public Collider collider => go.FindComponent(typeof(Collider)) as Collider;
        public Camera camera => go.FindComponent(typeof(Camera)) as Camera;
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        internal bool awoken, started, onEnabled;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (go != null) Engine.RefreshBehaviour(this);
            }
        }

        internal void SetEnabledQuietly(bool value) => m_enabled = value;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        // Starts the method of that name (private ones too) as a coroutine; StopCoroutine(name) stops it.
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null, false);
        public Coroutine StartCoroutine(string methodName, object value) => StartCoroutine(methodName, value, true);

        private Coroutine StartCoroutine(string methodName, object value, bool hasValue)
        {
            object result = Engine.CallByName(this, methodName, value, hasValue, out bool found);
            if (!found) { Debug.LogError($"Coroutine '{methodName}' couldn't be started: no such method on {GetType().Name}", this); return null; }
            if (result is IEnumerator e) return Engine.StartCoroutine(this, e, methodName);
            return null;
        }

        public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
    }
}
