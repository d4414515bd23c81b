// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour and Coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, asset, held;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { go = this };
            comps.Add(transform);
            EngineHost.Register(this);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public Renderer renderer => GetComponent<Renderer>();
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.p is null || transform.p.go.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        internal bool Live => !held && !asset && !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) EngineHost.Changed(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string type)
        {
            var t = EngineHost.TypeNamed(type);
            if (t != null) return AddComponent(t);
            Debug.LogError("AddComponent: no component type named " + type);
            return null;
        }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (Live) EngineHost.Activate(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public void SendMessage(string method) => SendMessage(method, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string method, object value, SendMessageOptions options)
        {
            bool got = false;
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) got |= EngineHost.Send(m, method, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        // Active scene objects only.
        public static GameObject Find(string name) => EngineHost.objects.Find(g => g.name == name && g.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public Renderer renderer => go.renderer;
        public bool active { get => go.active; set => go.active = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                // Disabling sends no OnDisable here, while Unity sends OnDisable to a behaviour
                // when it is disabled.
                if (this is MonoBehaviour m && go.Live) EngineHost.Enable(m);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        // Runs to the first yield at once.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (go.activeInHierarchy) return EngineHost.StartRoutine(this, routine);
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
    }

    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal Coroutine wait, waiter;
        internal bool done;
        internal int frame;
    }
}
