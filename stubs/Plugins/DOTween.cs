// Stand-in for the DOTween tweening plug-in: transform tweens with eases, advanced each frame by a kept-alive updater.
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InQuad, OutCubic, OutCirc }
    public enum RotateMode { Fast }
    public enum LogBehaviour { Default }

    public class Tweener
    {
        internal Transform target; internal int kind; // 0 world move, 1 local move, 2 local rotate
        internal Vector3 from, to; internal float duration, time; internal bool started, killed;
        internal Ease ease; internal TweenCallback done;
        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener OnComplete(TweenCallback c) { done = c; return this; }
        Vector3 Value
        {
            get { return kind == 0 ? target.position : kind == 1 ? target.localPosition : target.localEulerAngles; }
            set { if (kind == 0) target.position = value; else if (kind == 1) target.localPosition = value; else target.localEulerAngles = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360)); }
        }
        static float D(float a, float b) { return Mathf.Repeat(b - a + 180, 360) - 180; }
        internal bool Step(float dt) // true when it has ended
        {
            if (!started)
            {
                started = true; from = Value;
                if (kind == 2) to = from + new Vector3(D(from.x, to.x), D(from.y, to.y), D(from.z, to.z));
            }
            time += dt;
            float t = duration <= 0 || time >= duration - 1e-4f ? 1 : time / duration, e;
            if (ease == Ease.InQuad) e = t * t;
            else if (ease == Ease.OutCubic) e = (t - 1) * (t - 1) * (t - 1) + 1;
            else if (ease == Ease.OutCirc) e = (float)System.Math.Sqrt(1 - (t - 1) * (t - 1));
            else e = t;
            Value = t >= 1 ? to : from + (to - from) * e;
            return t >= 1;
        }
    }

    public static class DOTween
    {
        internal static List<Tweener> tweens = new List<Tweener>();
        static TweenDriver driver;
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { Driver(); }
        /// <summary>
        /// The complete argument is ignored: tweens are dropped where they stand, while DOTween
        /// with complete true first sends each to its end value and calls its OnComplete.
        /// </summary>
        public static void KillAll(bool complete) { foreach (var t in tweens) t.killed = true; tweens.Clear(); }
        static void Driver()
        {
            if (driver != null) return;
            KillAll(false);
            var go = new GameObject("[DOTween]");
            Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<TweenDriver>();
        }
        internal static Tweener Add(Transform tr, int kind, Vector3 to, float d)
        {
            Driver();
            var t = new Tweener { target = tr, kind = kind, to = to, duration = d };
            tweens.Add(t);
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration) { return DOTween.Add(t, 0, to, duration); }
        /// <summary>
        /// snapping is ignored here; DOTween rounds the moved values to whole numbers when it is
        /// true.
        /// </summary>
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration, bool snapping = false) { return DOTween.Add(t, 1, to, duration); }
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) { return DOTween.Add(t, 2, to, duration); }
        public static void DOKill(this Transform t) { DOTween.tweens.RemoveAll(w => w.killed = w.killed || w.target == t); }
    }
}

namespace DG.Tweening.Plugins
{
    public class TweenDriver : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.tweens.ToArray())
            {
                if (t.killed) continue;
                bool gone = t.target == null;
                if (!gone && !t.Step(Time.deltaTime)) continue;
                t.killed = true; DOTween.tweens.Remove(t);
                if (!gone && t.done != null) t.done();
            }
        }
    }
}
