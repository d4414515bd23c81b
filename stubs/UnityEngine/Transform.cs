// Stand-in for the Unity engine: Transform, the local pose of an object under its parent.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // Setting the parent keeps the world pose.
        public Transform parent
        {
            get => p;
            set
            {
                if (ReferenceEquals(value, p)) return;
                bool was = go.activeInHierarchy;
                Vector3 pos = position, scale = lossyScale;
                Quaternion rot = rotation;
                p?.kids.Remove(this);
                p = value;
                value?.kids.Add(this);
                position = pos;
                rotation = rot;
                localScale = value is null ? scale : Div(scale, value.lossyScale);
                if (value is not null && value.go.asset) EngineHost.Unscene(go);
                else if (was != go.activeInHierarchy) EngineHost.Changed(go, !was);
            }
        }

        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        /// <summary>
        /// Only direct children with exactly this name match in this stub; Unity's Transform.Find
        /// also accepts a path such as "a/b" to reach a deeper child.
        /// </summary>
        public Transform FindChild(string name) => kids.Find(k => k.name == name);

        public Vector3 position
        {
            get => p is null ? localPosition : p.TransformPoint(localPosition);
            set => localPosition = p is null ? value : p.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => p is null ? localRotation : p.rotation * localRotation;
            set => localRotation = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }
        /// <summary>
        /// Read-only in this stub, unlike Unity, where eulerAngles can also be set.
        /// </summary>
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 lossyScale => p is null ? localScale : Vector3.Scale(p.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public Vector3 InverseTransformPoint(Vector3 point) => Div(Quaternion.Inverse(rotation) * (point - position), lossyScale);

        static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
    }
}
