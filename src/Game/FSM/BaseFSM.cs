/*
 * Base state whose hooks do nothing; FSMManager stores one instance per key and hands it to every
 * object in that state, so per-object data must live on the object.
 */
using UnityEngine;

namespace Game.FSM{
    public class BaseFSM{
        public string StateName {get;set;}
    
        /// <summary>
        /// FSMに入ったとき1回だけ呼ばれる
        /// </summary>
        public virtual void OnStart(GameBehaviour self) {}
    
        /// <summary>
        /// FSMに入っている間毎フレーム呼ばれる
        /// </summary>
        public virtual void OnUpdate(GameBehaviour self) {}
    
        /// <summary>
        /// FSMから抜けるとき呼び出される
        /// </summary>
        public virtual void OnDestroy(GameBehaviour self){}
    }
}
