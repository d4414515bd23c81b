/*
 * Runs the battle scene. Start initialises DOTween, then registers fifteen named object states
 * (f16, enemy, missile and self-missile groups) in the shared FSMManager. It then builds a scene
 * state machine with init, battle and end states and enters the init state. Update steps that
 * machine only while ObjectManager is not paused. The public Click methods are UI handlers: the
 * pause menu and exit dialog swap with each other and set the shared pause flag along with pausing
 * and resuming recording, and the title and exit-yes paths load TitleScene with a fade.
 */
using SolsaVex;
using DG.Tweening;
using DG.Tweening.Plugins;
using Game.FSM;
using Game.SceneFSM;
using Game.UI;
using Kayac;
using UnityEngine;

namespace Game.Scene
{
	public class MainScene : SystemBehaviour
	{
		/// <summary>
		/// Built in Start with this scene as owner; Update dereferences it, so it is unset until
		/// Start has run.
		/// </summary>
		public SceneFSMManager<MainScene> sceneFSMManager;

		[SerializeField]
		public UILabel label;

		[SerializeField]
		public GameObject obj;

		[SerializeField]
		public GameObject GameOver;

		[HideInInspector]
		public PlaneBehaviour plane;

		public GameObject menu;

		public GameObject exitMenu;

		public GameObject gameOverOtherGameLabel;

		[HideInInspector]
		public int step;

		[HideInInspector]
		public float time;

		private void Awake()
		{
			Application.targetFrameRate = 60;
			Data.GameData.DebugCreate();
			// Shows the other-games labels on every Awake; Complete can only show them again.
			this._dispAd();
		}

		/// <summary>
		/// Only the exact response text 1 shows the labels; any other text leaves them as they are.
		/// </summary>
		public void Complete(WWW www)
		{
			if (www.text == "1")
			{
				this._dispAd();
			}
		}

		private void _dispAd()
		{
			// Reaches the label through the UIGameMenuDialog component on menu, so menu must carry
			// that component.
			this.menu.transform.GetComponent<UIGameMenuDialog>().otherGameLabel.transform.gameObject.SetActive(true);
			this.gameOverOtherGameLabel.SetActive(true);
		}

		private void Start()
		{
			DOTween.Init(true, false, LogBehaviour.Default);
			// The string names are the keys other code uses to enter these states.
			SingletonBehaviour<FSMManager>.Instance.AddState<F16Init>("f16_init", new F16Init());
			SingletonBehaviour<FSMManager>.Instance.AddState<F16Main>("f16_main", new F16Main());
			SingletonBehaviour<FSMManager>.Instance.AddState<F16Roll>("f16_roll", new F16Roll());
			SingletonBehaviour<FSMManager>.Instance.AddState<F16Die>("f16_die", new F16Die());
			SingletonBehaviour<FSMManager>.Instance.AddState<EnemyInit>("enemy_init", new EnemyInit());
			SingletonBehaviour<FSMManager>.Instance.AddState<EnemyMove>("enemy_move", new EnemyMove());
			SingletonBehaviour<FSMManager>.Instance.AddState<EnemyEscape>("enemy_escape", new EnemyEscape());
			SingletonBehaviour<FSMManager>.Instance.AddState<EnemyDie>("enemy_die", new EnemyDie());
			SingletonBehaviour<FSMManager>.Instance.AddState<MissileInit>("missile_init", new MissileInit());
			SingletonBehaviour<FSMManager>.Instance.AddState<MissileMove>("missile_move", new MissileMove());
			SingletonBehaviour<FSMManager>.Instance.AddState<MissileHit>("missile_hit", new MissileHit());
			SingletonBehaviour<FSMManager>.Instance.AddState<SelfMissileInit>("self_missile_init", new SelfMissileInit());
			SingletonBehaviour<FSMManager>.Instance.AddState<SelfMissileDrop>("self_missile_drop", new SelfMissileDrop());
			SingletonBehaviour<FSMManager>.Instance.AddState<SelfMissileMove>("self_missile_move", new SelfMissileMove());
			SingletonBehaviour<FSMManager>.Instance.AddState<SelfMissileHit>("self_missile_hit", new SelfMissileHit());
			// The three states are registered before ChangeState, which enters MainSceneInit by
			// name.
			this.sceneFSMManager = new SceneFSMManager<MainScene>(this);
			this.sceneFSMManager.RegisterState("MainSceneInit", new MainSceneInit());
			this.sceneFSMManager.RegisterState("MainSceneBattle", new MainSceneBattle());
			this.sceneFSMManager.RegisterState("MainSceneEnd", new MainSceneEnd());
			this.sceneFSMManager.ChangeState("MainSceneInit");
		}

		public void Update()
		{
			// While paused the scene machine is not stepped at all, so its states see no frames
			// until ClickMenuBack clears the flag.
			if (!SingletonBehaviour<ObjectManager>.Instance.Pause)
			{
				this.sceneFSMManager.Update();
			}
		}

		public void ClickTitle()
		{
			Debug.Log("UseAdImoble Inter");
			// Shows the fullscreen ad spot started in BootScene, then leaves for the title.
			IMobileSdkAdsUnityPlugin.show("FULLSCREEN_SPOT_ID");
			SingletonBehaviour<SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
		}

		public void ClickReplay()
		{
			Kamcord.ShowView();
		}

		public void ClickOtherGames()
		{
			Debug.Log("ClickOtherGames");
			Debug.Log("Define USE_AD_GAMEFEAT");
			// Builds a new controller on each click and shows its list on the current activity.
			AndroidJavaObject gameFeatAppController = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController", new object[0]);
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			gameFeatAppController.Call("show", new object[]
			{
				currentActivity
			});
		}

		public void ClickPause()
		{
			// Does nothing while either dialog is open, so pausing can't open the menu over the
			// exit dialog.
			if (!(this.menu.active || this.exitMenu.active))
			{
				this.menu.SetActive(true);
				SingletonBehaviour<ObjectManager>.Instance.Pause = true;
				Kamcord.Pause();
			}
		}

		public void ClickMenuBack()
		{
			// Only unpauses when the menu is open; from the exit dialog the game stays paused.
			if (this.menu.active)
			{
				this.menu.SetActive(false);
				SingletonBehaviour<ObjectManager>.Instance.Pause = false;
				Kamcord.Resume();
			}
		}

		public void ClickMenuExit()
		{
			// Swaps the menu for the exit dialog while Pause stays true.
			this.exitMenu.SetActive(true);
			this.menu.SetActive(false);
		}

		public void ClickMenuOtherGames()
		{
			this.ClickOtherGames();
		}

		public void ClickExitMenuYes()
		{
			// Leaves for the title still paused; recording stops after the load is requested.
			SingletonBehaviour<SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
			Kamcord.StopRecording();
		}

		public void ClickExitMenuNo()
		{
			// Returns to the paused menu rather than resuming play.
			this.exitMenu.SetActive(false);
			this.menu.SetActive(true);
		}

		private void SendRankingCallback(string message)
		{
			Debug.Log("SendRankingCallback : " + message);
		}
	}
}
