/*
 * Player missile states chained init, drop, move: the missile is tweened down from its launcher,
 * then homes on its target each frame and flags the target as hit once within one unit.
 */
using UnityEngine;
using DG.Tweening;
using SolsaVex;

namespace Game.FSM {
    public class SelfMissileDrop : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("SelfMissileDropFSM");

            MissileBehaviour missile = (MissileBehaviour)self;

            // The drop delay grows with count: count 0 gives a 0 s tween and count 3 gives 0.3 s,
            // so missiles fired together leave one after another; the tween's completion calls
            // DropFinish.
            float angle = missile.parentObject.transform.localEulerAngles.z;

            // 回転軸を求める
            Quaternion rotation = Quaternion.AngleAxis(angle , new Vector3(0 ,0 , -1));

            // 分割計算をした解答を求める。
            Vector3 target = new Vector3(0,-0.05f,0);
            // The 0.05 downward offset from the jet is rotated by the bank so the drop follows the
            // wing tilt.
            target = missile.parentObject.transform.position + rotation * target;

            // モード毎ウェイトの変更
            float interval = missile.count*0.1f;

            // 落下 -> 角度より斜め移動
            missile.transform.DOMove(target, interval)
                .SetEase(Ease.OutCubic)
                .OnComplete(missile.DropFinish);

            Debug.Log("Interval:" + interval);
        }

        public override void OnUpdate(GameBehaviour self)
        {
            MissileBehaviour missile = (MissileBehaviour)self;

            // マニュアルコールバック
            if(missile.isDropFinish){
            	// The flag set by DropFinish is polled here, so the move starts on the first
            	// update after the tween ends.
            	SingletonBehaviour<SoundManager>.Instance.PlaySE(1);
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "self_missile_move");
            }
        }
    }

    public class SelfMissileHit : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            MissileBehaviour sprite = (MissileBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
        }
    }

    public class SelfMissileInit : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("SelfMissileInitFSM");

            MissileBehaviour missile = (MissileBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            // The switch happens on the first update, so the drop's OnStart runs then, not at
            // creation.
            SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "self_missile_drop");
        }
    }

    public class SelfMissileMove : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            MissileBehaviour missile = (MissileBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            MissileBehaviour missile = (MissileBehaviour)self;

            // 着弾地点までの距離と方向
            Vector3 direction = missile.targetBehaviour.transform.position - missile.transform.position;

            // An inactive target also ends the missile, but only reaching within one unit of an
            // active target sets isHit.
            bool checkActive = false;
            if (!missile.targetBehaviour.active)
            {
                checkActive = true;
            }

            // 近くに着ていれば終わり
            if (direction.magnitude < 1f || checkActive)
            {
                // The missile still moves for the rest of this update; ObjectManager removes it
                // after the update pass.
                missile.RequestState = "request_die";
                EnemyBehaviour enemy = (EnemyBehaviour)missile.targetBehaviour;
                if (!checkActive)
                {
                    enemy.isHit = true;
                }
            }

            // Normalizing gives a constant 60 units per second whatever the distance.
            direction.Normalize();

            // 進行方向に移動
            Vector3 move = direction * Time.deltaTime * 60;
            Vector3 home = missile.GetPosition() + move;
            missile.SetPosition(home);

            if (100f < home.z)
            {
                Debug.Log("Finish");
                missile.RequestState = "request_die";
            }
        }
    }
}
