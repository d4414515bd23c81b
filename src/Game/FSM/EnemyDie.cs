/*
 * Enemy death state: on entry it adds a point, explodes, hides the mesh and plays a sound, then
 * keeps the wreck flying forward for four seconds before asking ObjectManager to remove it.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class EnemyDie : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("EnemyDieFSM");

            EnemyBehaviour enemy = (EnemyBehaviour)self;

            // Going through the Score setter also refreshes the score label.
            SingletonBehaviour<ObjectManager>.Instance.Score++;

            enemy.gameObject.GetComponent<Detonator>().Explode();

            enemy.mesh.SetActive(false);
            enemy.time = 4f;

            SingletonBehaviour<SoundManager>.Instance.PlaySE(2);
        }

        public override void OnUpdate(GameBehaviour self)
        {
            EnemyBehaviour enemy = (EnemyBehaviour)self;

            enemy.time -= Time.deltaTime;
            if (enemy.time < 0)
            {
                // ObjectManager removes the enemy after this update pass in the same frame.
                enemy.RequestState = "request_die";
            }

            // 正面へ近づく
            Vector3 toward = new Vector3(
                enemy.GetPosition().x,
                enemy.GetPosition().y,
                enemy.GetPosition().z - Time.deltaTime * 60);

            enemy.SetPosition(toward);
        }
    }
}
