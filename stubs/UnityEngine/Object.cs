// Stand-in for the Unity engine: Object (destroyed objects compare == null), Instantiate, Destroy, the Find calls and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;

        public virtual string name { get; set; } = "";
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        // Applied at the end of the frame.
        public static void Destroy(Object o)
        {
            if (Alive(o) && !EngineHost.doomed.Contains(o)) EngineHost.doomed.Add(o);
        }

        /// <summary>
        /// Unity honours this call only for root GameObjects. This stub marks the GameObject
        /// whether or not it has a parent.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            var g = o as GameObject ?? (o as Component)?.gameObject;
            if (g is not null) g.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type t) => EngineHost.Found(t).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.Found(typeof(T)).Cast<T>().ToArray();

        public static Object Instantiate(Object original) => Clone(original, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

        // Copies the whole tree; Awake and OnEnable run on the copy once it is complete.
        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            var g = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            EngineHost.Build(() =>
            {
                var root = CopyTree(g, null, map).transform;
                root.name = g.name + "(Clone)";
                root.localPosition = placed ? position : g.transform.position;
                root.localRotation = placed ? rotation : g.transform.rotation;
                foreach (var pair in map)
                    if (pair.Key is Component c && c is not Transform) CopyFields(c, (Component)pair.Value, map);
            });
            return map[original];
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.name) { tag = g.tag, self = g.self };
            Transform from = g.transform, to = n.transform;
            map[g] = n;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (parent is not null) { to.p = parent; parent.kids.Add(to); }
            foreach (var c in g.comps)
                if (c is not Transform) map[c] = n.AddComponent(c.GetType());
            foreach (var k in from.kids) CopyTree(k.gameObject, to, map);
            return n;
        }

        // Engine classes: every field. Other classes: public and [SerializeField] fields Unity would serialize.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                // Unlike Unity, which skips fields marked [NonSerialized], this stub still copies
                // a public field that carries that attribute.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && Serialized(f.FieldType))
                        f.SetValue(to, Remap(f.GetValue(from), map));
            }
            if (from is Behaviour b) ((Behaviour)to).on = b.on;
        }

        /// <summary>
        /// Unity also copies serializable arrays, List&lt;T&gt; and [Serializable] class fields,
        /// and it skips structs that are not serializable. This stub copies only value types (any
        /// struct), strings and Object references.
        /// </summary>
        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);

        // References into the copied tree point at the copies.
        static object Remap(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            return v;
        }
    }
}
