/*
 * First state of the main scene: OnStart requests the prefabs the battle spawns, puts the player's
 * plane into "f16_init" and starts the battle music. OnUpdate polls the resource manager each
 * frame. Once loading is done it fades in, starts the recording and hands over to MainSceneBattle,
 * so the battle never runs before its prefabs exist.
 */
using UnityEngine;

using SolsaVex;
using Game.UI;

namespace Game.SceneFSM
{
    /// <summary>
    /// 初期化ステート
    /// </summary>
    public class MainSceneInit : FSMState<Game.Scene.MainScene>
    {
        public override void OnStart()
        {
            // プレハブ読み込み
            string[] loadAssets = new string[]{ 
                "Prefabs/Objects/EnemyPlane",
                "Prefabs/Objects/MissileEnemy", 
                "Prefabs/Objects/MissileSelf",
				"Prefabs/NGUI/LockOnCursor",
            };
            SingletonBehaviour<ResourceManager>.Instance.LoadPrefabs(loadAssets);

            // MainSceneBattle updates entity.plane every frame, so it must be set before the state
            // change.
            entity.plane = entity.obj.GetComponent<PlaneBehaviour>();
            SingletonBehaviour<FSMManager>.Instance.ChangeState(entity.plane, "f16_init");
			
			// BGM再生
			SingletonBehaviour<SoundManager>.Instance.PlayBGM(1);
        }

        public override void OnUpdate()
        {
            // ResourceManagerの読み込みが終わるまでループ
            if (SingletonBehaviour<ResourceManager>.Instance.IsLoading())
            {
                return;
            }

			// フェードイン
			SingletonBehaviour<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");
			
			Kamcord.StartRecording(  );
			
            // ステートチェンジ
            entity.sceneFSMManager.ChangeState("MainSceneBattle");
        }

        public override void OnDestroy()
        {
        }
    }
}
