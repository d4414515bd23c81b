/*
 * Enemy missile states: MissileInit aims once at the player's current position and switches to
 * missile_move from its own OnStart, and MissileMove flies along that fixed direction at 120 units
 * per second until it is past z -50.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class MissileHit : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            MissileBehaviour sprite = (MissileBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
        }
    }

    public class MissileInit : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("MissileInitFSM");

            MissileBehaviour missile = (MissileBehaviour)self;

            // 現在自機位置を取得
            Vector3 position = Vector3.zero;
            // With the player's mesh hidden the missile aims at the origin instead.
            if (SingletonBehaviour<ObjectManager>.Instance.F16.mesh.active)
            {
                position = SingletonBehaviour<ObjectManager>.Instance.F16.transform.position;
            }

            // 最初の移動方向
            missile.moveDir = new Vector3(
                position.x,
                missile.GetPosition().y,
                position.z) - missile.GetPosition();
            // The player's y was replaced by the missile's own y, so the direction is level;
            // normalizing keeps the speed independent of distance.
            missile.moveDir.Normalize();

            // ターゲット方向を向かせる
            missile.transform.rotation = Quaternion.LookRotation(missile.moveDir);

            SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "missile_move");
        }
    }

    public class MissileMove : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            MissileBehaviour missile = (MissileBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            MissileBehaviour missile = (MissileBehaviour)self;

            // 進行方向に移動
            Vector3 move = missile.moveDir * Time.deltaTime * 60 * 2;
            Vector3 home = missile.GetPosition() + move;
            missile.SetPosition(home);

            // Removal is left to ObjectManager, which handles the request after this update pass.
            if (home.z < -50)
            {
                Debug.Log("Finish");
                missile.RequestState = "request_die";
            }
        }
    }
}
