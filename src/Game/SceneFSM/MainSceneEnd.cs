/*
 * Game-over state: on entry it clears the player's lock-on cursors, hides the lock marker and
 * submits the final score to the ranking service. OnUpdate then waits one second before showing
 * the game-over panel and stopping the recording, after which step 1 idles.
 */
using SolsaVex;
using Game.UI;
using UnityEngine;

namespace Game.SceneFSM
{
    /// <summary>
    /// ゲームオーバ
    /// </summary>
    public class MainSceneEnd : FSMState<Game.Scene.MainScene>
    {
        public override void OnStart()
        {
			entity.step = 0;
			entity.time = 1f;

			{		
				var f16 = ObjectManager.Instance.F16;
				
				// ロックオンカーソル削除
				foreach( PlaneBehaviour.LockOnCursor lock_cursor in f16.lockList )
				{
					// Cursors go back to the pool rather than being destroyed.
					NGUIObjectPool.Instance.ReleaseGameObject( lock_cursor.cursor );
				}
				
				f16.lockObject.SetActive(false);
			}

			Debug.Log( "Send Lobi Ranking" );
			LobiRankingAPIBridge.SendRanking( "MainScene", "SendRankingCallback", "com_obvotix_FlightRun", ObjectManager.Instance.Score );
        }
        public override void OnUpdate()
		{
			switch( entity.step )
			{
			case 0:
				{
					entity.time -= Time.deltaTime;
					// The active check ensures the panel is shown and the recording stopped only
					// once.
					if( entity.GameOver.active == false && entity.time < 0f )
					{
						entity.GameOver.SetActive(true);
						Kamcord.StopRecording();
						entity.step++;
					}
				}
				break;
			case 1:
				{
					
				}
				break;
			}
		}
        public override void OnDestroy()
        {
        }
    }
}
