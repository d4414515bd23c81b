/*
 * Enemy start and approach states: EnemyInit resets the enemy and switches to enemy_move from
 * inside its own OnStart, and EnemyMove flies the enemy toward negative z at 60 units per second
 * until it is close enough to fire.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class EnemyInit : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("EnemyInitFSM");

            EnemyBehaviour enemy = (EnemyBehaviour)self;

            enemy.isAttack = false;
            enemy.escapeDir = 0;
            enemy.isHit = false;

            enemy.mesh = enemy.transform.FindChild("mesh").gameObject;
            enemy.mesh.SetActive(true);

            enemy.SetRotation(Vector3.zero);

            SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "enemy_move");
        }
    }

    public class EnemyMove : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
        
        }

        public override void OnUpdate(GameBehaviour self)
        {
            EnemyBehaviour enemy = (EnemyBehaviour)self;

            // A hit goes straight to the death state and skips moving this frame.
            if (enemy.isHit)
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "enemy_die");
                return;
            }

            Vector3 toward = new Vector3(
                enemy.GetPosition().x ,
                enemy.GetPosition().y,
                enemy.GetPosition().z - Time.deltaTime * 60);

            enemy.SetPosition(toward);

            float left = Mathf.Abs(toward.x) * 1.5f;

            // Enemies farther out sideways fire earlier: at x 10 the trigger is z below 55.
            if (toward.z < (40f + left))
            {
                // One missile is fired at the enemy's x and z, and ObjectManager applies the
                // escape request after this update pass in the same frame, so the shot is not
                // repeated.
                enemy.isAttack = true;

                // 弾発射
                MissileBehaviour missile = SingletonBehaviour<ObjectManager>.Instance.CreateMissile(
                    "Prefabs/Objects/MissileEnemy",
                    new Vector3(
                    enemy.GetPosition().x,
                    0.4f,
                    enemy.GetPosition().z));

                // サウンド再生
                SingletonBehaviour<SoundManager>.Instance.PlaySE(4);

                // ステート切り替え
                enemy.RequestState = "enemy_escape";
            }
        }
    }
}
