/*
 * Drives the battle phase of the main scene each frame: Space toggles pause, the player's plane
 * state is advanced, and a countdown spawns enemy planes. The interval to the next enemy is chosen
 * from the score and from how many enemies are flying. When the player's plane reaches its
 * "f16_die" state, control passes to MainSceneEnd.
 */
using SolsaVex;
using Game.UI;
using UnityEngine;

namespace Game.SceneFSM
{
    /// <summary>
    /// バトルステート
    /// </summary>
    public class MainSceneBattle : FSMState<Game.Scene.MainScene>
    {
        private float time;
		private bool pause;
        
        /// <summary>
        /// Parallel tables: the first index whose min_nums entry is at least the score picks the
        /// interval range from min_times and max_times.
        /// </summary>
        private float[] min_times = {3f,2f,1.0f,0.5f,0f};
        private float[] max_times = {4f,3f,2.0f,1.0f,0.5f};
		private int[] min_nums = {2,6,9,18,25};
        
        public override void OnStart()
        {
			// The first enemy appears two seconds after the battle starts.
			time = 2f;
		}
        public override void OnUpdate()
        {
			// GetKeyDown is true only on the frame Space goes down, so one press flips the pause
			// once.
			if( Input.GetKeyDown(KeyCode.Space) == true )
			{
				pause = !pause;
				if( pause == true )
				{
					// With timeScale 0, Time.deltaTime becomes 0, so the spawn countdown freezes
					// while OnUpdate keeps reading Space.
					Time.timeScale = 0;
				}
				else
				{
					Time.timeScale = 1;
				}
			}

			// ゲームオーバーステート
            PlaneBehaviour f16 = ObjectManager.Instance.F16;
						
			if( f16.State.StateName == "f16_die" )
			{
				entity.sceneFSMManager.ChangeState("MainSceneEnd");
			}
			else
			{
				// 通常ステート
				{
					time -= Time.deltaTime;
					if ( time < 0)
					{
						EnemyBehaviour enemy = ObjectManager.Instance.CreateEnemy("Prefabs/Objects/EnemyPlane");
						int x = Math.Rand(0,10);
						// x picks one of several lanes 4 units apart starting at -20; for example
						// x = 5 places the enemy at 0, 150 units ahead.
						enemy.SetPosition( -20 + x * 4, 1f, 150f);

                        float min = 0;
                        float max = 0.5f;

						// 撃墜数を取得
						int score = ObjectManager.Instance.Score;

						// 敵機が存在する数を取得
						int no = 0;
						foreach (EnemyBehaviour p in ObjectManager.Instance.Planes) {
							if (p.active == false) {
								continue;
							}
							
							if (p.State.StateName != "enemy_move") {
								continue;
							}
							no++;
						}
						
						// Six or more moving enemies take priority and slow spawning to 1-2 s;
						// otherwise a score divisible by 5 (including 0) gives 3-3.5 s; otherwise
						// the table applies, e.g. score 7 gives 1-2 s, and above 25 no entry
						// matches so the 0-0.5 s default stays.
						if( 6 <= no )
						{
							// 特殊ベース
							min = 1f;
							max = 2.0f;
						}
						else if( score%5 == 0 )
						{
							// 特殊ベース
							min = 3f;
							max = 3.5f;
						}
						else
						{
							// 通常ベース
							for( int i=0; i<5; i++ )
							{
								if( score <= min_nums[i] )
								{
									min = min_times[i];
                        			max = max_times[i];
									break;
								}
							}
						}
						

						time = Math.FRand(min, max, 1000);
					}
				}

                // The player's plane is updated only while it is alive.
                entity.plane.State.OnUpdate(entity.plane);
            }   
        }
        public override void OnDestroy()
        {
        }
    }
}
