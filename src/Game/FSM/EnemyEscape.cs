/*
 * Escape state entered after an enemy fires: it tweens a 45 degree bank, drifts the enemy sideways
 * toward the opposite side in step with the current bank, climbs once the bank passes 20 degrees,
 * and ends on a hit or once z is below -5.
 */
using UnityEngine;
using SolsaVex;
using DG.Tweening;

namespace Game.FSM {
    public class EnemyEscape : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            EnemyBehaviour enemy = (EnemyBehaviour)self;

            float dir = 0;

            enemy.escapeDir = 0;

            if (0 < enemy.GetPosition().x)
            {
                enemy.escapeDir = -10f;
                dir = 45f;
            }
            else
            {
                enemy.escapeDir = 10f;
                dir = -45;
            }

            // 回転アニメーション
            enemy.transform.DOLocalRotate(new Vector3(0, 0, dir), 1.5f).SetEase(Ease.InQuad);
        }

        public override void OnUpdate(GameBehaviour self)
        {
            EnemyBehaviour enemy = (EnemyBehaviour)self;

            float angle = enemy.transform.localEulerAngles.z;
            // localEulerAngles runs from 0 to 360, so 315 becomes -45; escapeDir is then 10 at -45
            // and -10 at 45.
            if (90 < angle)
            {
                angle -= 360f;
            }

            enemy.escapeDir = angle / 45f * -10f;

            float y = Mathf.Abs(angle) > 20 ? Time.deltaTime : 0;

            // 正面へ近づく
            Vector3 toward = new Vector3(
                enemy.GetPosition().x + enemy.escapeDir * Time.deltaTime,
                enemy.GetPosition().y + y,
                enemy.GetPosition().z - Time.deltaTime * 60 * 0.7f);

            enemy.SetPosition(toward);

            if (enemy.isHit)
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "enemy_die");
            }

            if (toward.z < -5)
            {
                enemy.RequestState = "request_die";
            }
        }
    }
}
