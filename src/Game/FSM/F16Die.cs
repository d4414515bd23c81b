/*
 * Player death state that explodes the plane, hides its mesh, plays a sound and starts a
 * three-second countdown on plane.time that OnUpdate decrements.
 */
using UnityEngine;
using SolsaVex;

namespace Game.FSM {
    public class F16Die : BaseFSM{
        public override void OnStart(GameBehaviour self)
        {
            Debug.Log("F16DieFSM");

            PlaneBehaviour plane = (PlaneBehaviour)self;

            plane.gameObject.GetComponent<Detonator>().Explode();

            plane.mesh.SetActive(false);

            plane.time = 3f;

            SingletonBehaviour<SoundManager>.Instance.PlaySE(3);
        }

        public override void OnUpdate(GameBehaviour self)
        {
            PlaneBehaviour plane = (PlaneBehaviour)self;

            plane.time -= Time.deltaTime;
            if (plane.time < 0)
            {
            }
        }
    }
}
