/*
 * Main player state: each update it turns the touch into a target position, moves the plane and
 * cursor there, then switches to f16_die on a hit or to f16_roll when a roll is requested.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class F16Main : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            PlaneBehaviour plane = (PlaneBehaviour)self;
        }

        public override void OnUpdate(GameBehaviour self)
        {
            PlaneBehaviour plane = (PlaneBehaviour)self;

            Vector2 touch_point = new Vector2();
            PlaneBehaviour.OverInput inputUpDown = plane.TouchPoint(ref touch_point, new Rect(-0.25f, -0.5f, 0.5f, 0.5f));
            float distance = Vector2.Distance(touch_point, plane.touchPositionLog);

            Vector3 pos = plane.TweenAdjust(touch_point, distance);

            plane.UpdatePosition(pos);

            plane.LockCursor(pos);

            // The hit check follows the move, so a hit plane still moves this frame, and it
            // returns before the roll check so death wins.
            if (plane.isHit)
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "f16_die");
                return;
            }

            if (plane.execRoll != PlaneBehaviour.OverInput.None)
            {
                SingletonBehaviour<FSMManager>.Instance.ChangeState(self, "f16_roll");
            }
        }
    }
}
