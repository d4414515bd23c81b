/*
 * Persistent scene-switching state machine built on SceneTransition effects. Load records the
 * target scene and then loads at once after a finished fade-out, starts a fade-out, or during a
 * running fade-out only replaces the target. Each Update, in FADE_OUT, advances the effect and,
 * once it stops fading, loads the target or goes idle; in FADE_IN, it advances the effect and then
 * drops it. step is the live phase, while steped remembers the last fade started and is reset only
 * by a scene load or a finished fade-in. Transition prefabs are loaded from Resources on first use
 * and cached by name.
 */
using UnityEngine;
using System.Collections.Generic;
using SolsaVex.SceneTransitions;

namespace SolsaVex {
    public class SceneManager : SingletonBehaviour<SceneManager> {

        private const float DEFAULT_FADE_TIME = 0.5f;
        private const string DEFAULT_TRANSITION_NAME = "ColorFadeTransition";
        /// <summary>
        /// Joined with the transition name, e.g.
        /// "Prefabs/Scripts/SceneTransitions/ColorFadeTransition".
        /// </summary>
        private const string SCENE_TRANSITION_PATH = "Prefabs/Scripts/SceneTransitions/";


        //-------------------------------------------------------------------------


        private enum STEP {
            IDLE,
            FADING,
            FADE_OUT,
            FADE_IN,
        }


        //-------------------------------------------------------------------------


        private STEP step;
        /// <summary>
        /// Unlike step, steped stays FADE_OUT after a fade-out with no target scene, which lets a
        /// later Load skip straight to loading.
        /// </summary>
        private STEP steped;
        private SceneTransition currentTransition;
        private string targetSceneName;
        /// <summary>
        /// Effect instances by name; they are children of the manager and survive scene loads.
        /// </summary>
        private Dictionary<string, SceneTransition> transitions = new Dictionary<string, SceneTransition>();


        //-------------------------------------------------------------------------


        void Awake() {
            if(this != SingletonBehaviour<SceneManager>.Instance) {
                Destroy(this);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Only the two fade phases do work; IDLE does nothing.
        /// </summary>
        void Update() {
            switch(step) {
            case STEP.FADE_OUT:
                _fadeOut();
                break;
            case STEP.FADE_IN:
                _fadeIn();
                break;
            }
        }
        
        /// <summary>
        /// シーン切り替え開始。
        /// </summary>
        /// <param name="targetScene">ターゲットシーンのファイル名。</param>
        public void Load(string targetScene, float fade_time = DEFAULT_FADE_TIME, string transitionName = DEFAULT_TRANSITION_NAME){
            targetSceneName = targetScene;
            Debug.Log("SceneManager.steped[" + steped + "]");
            // もし、フェードアウトを行った後で呼ばれたらすぐにロードする
            if(steped == STEP.FADE_OUT && step != STEP.FADE_OUT) {
                // step leaves FADE_OUT once the fade-out has ended; a Load mid-fade-out falls
                // through to the last branch and loads when the fade ends.
                _loadScene();
            // もし、フェードアウトを行っていなくて、遷移中じゃないかフェードイン中の場合はフェードアウトをスタートさせる
            }else if(IsFading() == false || step == STEP.FADE_IN){
                // A fade-in still running gives way to the fade-out. The scene then loads from
                // _fadeOut once the fade ends.
                FadeOut(fade_time, transitionName);
            // フェードアウト中に呼ばれたらシーンロードはされないが、シーン名がUpdateされて最後にロードされる
            }else{
            }
        }


        /// <summary>
        /// フェードアウト。
        /// </summary>
        /// <param name="fade_time">フェードにかかる時間。</param>
        /// <param name="transitionName">遷移エフェクトの名前。</param>
        public void FadeOut(float fade_time = DEFAULT_FADE_TIME, string transitionName = DEFAULT_TRANSITION_NAME) {
            // Switching to a different effect turns the previous one off through its active flag
            // first.
            if(currentTransition != null && currentTransition != GetTransition(transitionName)) {
                currentTransition.active = false;
                currentTransition = null;
            }

            currentTransition = GetTransition(transitionName);
            Debug.Assert(currentTransition != null, string.Format("SceneTransition [{0}] is NOT FOUND", transitionName));
            currentTransition.transform.gameObject.active = true;

            // Resets CurrentTime to 0; a negative fade_time keeps the effect's previous
            // TargetTime.
            currentTransition.StartFadeOut(fade_time);

            step    = STEP.FADE_OUT;
            steped  = STEP.FADE_OUT;
            Debug.Log("FadeOut");
        }


        /// <summary>
        /// フェードイン。
        /// </summary>
        /// <param name="fade_time">フェードにかかる時間。</param>
        /// <param name="transitionName">遷移エフェクトの名前。</param>
        public void FadeIn(float fade_time = DEFAULT_FADE_TIME, string transitionName = DEFAULT_TRANSITION_NAME) {
            if(currentTransition != null && currentTransition != GetTransition(transitionName)) {
                currentTransition.active = false;
                currentTransition = null;
            }

            currentTransition = GetTransition(transitionName);
            Debug.Assert(currentTransition != null, string.Format("SceneTransition [{0}] is NOT FOUND", transitionName));
            currentTransition.transform.gameObject.active = true;

            // Both start methods in SceneTransition do the same reset, so the fade direction comes
            // only from step being FADE_IN, which makes Update call OnFadeIn.
            currentTransition.StartFadeOut(fade_time);

            step = STEP.FADE_IN;
            steped = STEP.FADE_IN;
            Debug.Log("FadeIn");
        }

        /// <summary>
        /// 遷移中かどうか。
        /// </summary>
        /// <returns>遷移中ならtrue。</returns>
        public bool IsFading() {
            // No current effect counts as not fading.
            if(currentTransition != null)
                return currentTransition.IsFading();
            return false;
        }

        public SceneTransition GetTransition(string transitionName) {
            if(transitions.ContainsKey(transitionName))
                return transitions[transitionName];

            // Only the first request for a name loads and instantiates; later calls return the
            // cached instance.
            GameObject prefab   = (GameObject)Resources.Load(SCENE_TRANSITION_PATH + transitionName);
            GameObject instance = (GameObject)Object.Instantiate(prefab);
            instance.transform.parent = transform;
            DontDestroyOnLoad(instance);
            transitions[transitionName] = instance.GetComponent<SceneTransition>();
            return transitions[transitionName];
        }

        private void _fadeOut() {
            if(currentTransition != null) {
                currentTransition.OnFadeOut();
                // Keeps returning each frame until the effect's CurrentTime reaches TargetTime.
                if(currentTransition.IsFading())
                    return;
            }

            Debug.Log("FadeOuted");
            // Without a target, step goes IDLE and the effect stays current, so a later FadeIn can
            // reuse it.
            if(!string.IsNullOrEmpty(targetSceneName)) {
                _loadScene();
            }else{
                step = STEP.IDLE;
            }
        }
        
        private void _loadScene() {
            // currentTransition is kept across the load, so a following FadeIn with the same name
            // continues with that effect.
            Application.LoadLevel(targetSceneName);
            targetSceneName = string.Empty;
            step   = STEP.IDLE;
            steped = STEP.IDLE;
        }

        private void _fadeIn() {
            if(currentTransition != null) {
                currentTransition.OnFadeIn();
                if(currentTransition.IsFading())
                    return;
            }
            Debug.Log("FadeInded");
            // After the fade-in the effect is turned off and forgotten; the next fade takes it
            // again from the cache.
            currentTransition.active = false;
            currentTransition = null;
            targetSceneName = string.Empty;
            step   = STEP.IDLE;
            steped = STEP.IDLE;
        }
    }
}
