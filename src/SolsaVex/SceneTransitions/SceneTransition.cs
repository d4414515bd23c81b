/*
 * Base timing for fade effects. A start call resets CurrentTime to 0 and may set TargetTime, and
 * subclasses advance CurrentTime in OnFadeIn or OnFadeOut. IsFading reports true until the two
 * times are equal. The base OnFadeIn and OnFadeOut do nothing, so a plain SceneTransition keeps
 * fading unless TargetTime is 0.
 */
using UnityEngine;
using SolsaVex;

namespace SolsaVex.SceneTransitions {
    /// <summary>
    /// シーンをフェードで切り替える処理の大元、これを継承してフェードさせる
    /// </summary>
    public class SceneTransition : SystemBehaviour {
        protected float TargetTime { get; set; }  // フェードにかかる時間。
        protected float CurrentTime { get; set; }  // フェード開始からの時間。


        /// <summary>
        /// フェードを開始する。
        /// </summary>
        /// <param name="time">フェードにかかる時間。</param>
        public virtual void StartFadeIn(float time = -1.0f) {
            // A negative time, the default -1, keeps the previous TargetTime; 0 is accepted.
            if(0.0f <= time)
                TargetTime = time;

            CurrentTime = 0.0f;
        }

        /// <summary>
        /// フェードを開始する。
        /// </summary>
        /// <param name="time">フェードにかかる時間。</param>
        public virtual void StartFadeOut(float time = -1.0f) {
            if(0.0f <= time)
                TargetTime = time;

            CurrentTime = 0.0f;
        }

        /// <summary>
        /// フェードしているか
        /// </summary>
        public bool IsFading() {
            // Exact float equality works because subclasses clamp CurrentTime to exactly
            // TargetTime.
            return TargetTime != CurrentTime ? true : false;
        }

        /// <summary>
        /// フェードイン。
        /// </summary>
        public virtual void OnFadeIn() {
        }

        /// <summary>
        /// フェードアウト。
        /// </summary>
        public virtual void OnFadeOut() {
        }
    }
}
