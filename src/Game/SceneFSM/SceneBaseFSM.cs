/*
 * Scene states live as components on one GameObject, with one enabled at a time. ChangeState adds
 * or enables the wanted state. Its OnEnable disables every other state on the object, calls
 * OnDestroy on the one that was running, and then calls its own OnStart. Unity only calls Update
 * on the enabled state, which forwards to OnUpdate.
 */
using SolsaVex;
using UnityEngine;

namespace Game.SceneFSM
{
    /// <summary>
    /// シーン管理
    /// </summary>
    public class SceneBaseFSM : GameBehaviour
    {
        public string stateName { get; protected set; }

        [HideInInspector]
        public Game.Scene.BaseScene scene;


        // Use this for initialization
        void Start()
        {
            // Start runs after OnEnable, so scene is still unset during the first OnStart of a
            // newly added state.
            scene = GetComponent<Game.Scene.BaseScene>();
        }

        // Update is called once per frame
        void Update ()
        {
            OnUpdate();
        }

        /// <summary>
        /// GUI更新
        /// </summary>
        public virtual void OnGUI()
        {
        }

        /// <summary>
        /// ステート開始
        /// </summary>
        public virtual void OnStart()
        {
        }

        /// <summary>
        /// アップデート更新
        /// </summary>
        public virtual void OnUpdate()
        {
        }

        /// <summary>
        /// ステート終了
        /// </summary>
        public virtual void OnDestroy()
        {
        }
        protected virtual void RegistDelegate()
        {
        }

        /// <summary>
        /// ステート変更
        /// </summary>
        public static T ChangeState<T>( GameObject parent ) where T : SceneBaseFSM
        {
            T state = parent.GetComponent<T>();
            if (state == null)
            {
                state = parent.AddComponent<T>();
            }
            else {
                // Enabling an already enabled state does not fire OnEnable, so changing to the
                // running state does not restart it.
                state.enabled = true;
            }
            return state;
        }

        void OnEnable()
        {
            Change();

            OnStart();
        }

        protected void Change()
        {
            foreach (SceneBaseFSM state in GetComponents<SceneBaseFSM>())
            {
                bool isEnabled = state.enabled;
                state.enabled = (state == this);

                // enabled属性切り替えの前後でstate.enabledが変化したら破棄
                if (isEnabled && !state.enabled)
                {
                    // Only states that were enabled before the switch get OnDestroy; states that
                    // were already disabled are left alone.
                    state.OnDestroy();
                }

            }
        }
    }
}
