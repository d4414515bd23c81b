/*
 * Roll state that turns the plane's 3D camera a full circle at 720 degrees per second, direction
 * set by execRoll; at 60 frames per second that is 12 degrees a frame, ending after 0.5 s back in
 * f16_main.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class F16Roll : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            PlaneBehaviour plane = (PlaneBehaviour)self;

            plane.rollRot = 0f;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            PlaneBehaviour plane = (PlaneBehaviour)self;

            // 回転角度
            float right_angle = plane.execRoll == PlaneBehaviour.OverInput.Left ? -720f : 720;
            // 1フレーム回転角度
            float rot = right_angle * Time.deltaTime;

            // 回転し続ける
            plane.rollRot += Mathf.Abs(rot);

            // カメラの角度を調整
            plane.camera3d.transform.rotation *= Quaternion.AngleAxis(rot, -Vector3.forward);
            
            // 一回転終了
            if (360 <= plane.rollRot)
            {
                // execRoll is cleared first because f16_main switches back to the roll whenever it
                // is not None.
                plane.execRoll = PlaneBehaviour.OverInput.None;
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "f16_main");
            }
        }
    }
}
