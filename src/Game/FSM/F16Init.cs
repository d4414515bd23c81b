/*
 * Player start state that only logs on entry and moves to f16_main on its first update.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class F16Init : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("F16InitFSM");

            PlaneBehaviour plane = (PlaneBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "f16_main");
        }
    }
}
