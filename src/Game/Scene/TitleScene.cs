/*
 * Runs the title screen: on load it shows the banner ad once per process, then restores the saved
 * mute settings, plays the title music and fades in. Button handlers switch between the start
 * button, the option menu and the name dialog, each hiding one of these and showing another.
 * Starting the game needs a stored user name. A new name is saved locally and sent to the ranking
 * service, and LobiRegistNameCallback either loads the main scene or clears the name again and
 * shows the error in messageDialog.
 */
using UnityEngine;
using SolsaVex;


using Data;
using Kayac.Lobi.SDK;

using Game.UI;

namespace Game.Scene
{
    /// <summary>
    /// タイトルシーン.
    /// </summary>
    public class TitleScene : GameBehaviour
	{
		public GameObject lookAtTarget;
		public GameObject button;
		public GameObject menu;
		public GameObject nameDialog;
		public UICommonDialog messageDialog;
		public UILabel labelBGM;
		public UILabel labelSE;
	
        /// <summary>
        /// Static, so it survives scene reloads; once it is set, later _dispAd calls skip showing
        /// the banner again.
        /// </summary>
        public static IMobileIconParams iconParams = null;
        public void Awake()
        {
            SolsaVex.ReviewDialog.Resume();

			// フレームレートをあげる
			Application.targetFrameRate = 30;

            _dispAd();
        }

        /// <summary>
        /// Shows the ad only when the downloaded text is exactly "1"; any other reply changes
        /// nothing.
        /// </summary>
        public void Complete(WWW www)
        {
            if (www.text == "1")
            {
                _dispAd();
            }
        }

        private void _dispAd()
        {
            if (iconParams == null)
            {
                iconParams = new IMobileIconParams();
                iconParams.iconNumber = 1;
                iconParams.iconTitleShadowEnable = false;

                IMobileSdkAdsUnityPlugin.show("YOUR_IMOBILE_SPOT_ID", IMobileSdkAdsUnityPlugin.AdType.Banner, IMobileSdkAdsUnityPlugin.AdAlignPosition.Center, IMobileSdkAdsUnityPlugin.AdValignPosition.Top, iconParams);
            }

            // Runs on every call, even when the banner was already shown, and needs menu to carry
            // a UIMenuDialog.
            menu.transform.GetComponent<Game.UI.UIMenuDialog>().otherGameLabel.transform.gameObject.SetActive(true);
        }

        		/// <summary>
        		/// Labels and volumes read the stored mute flags, where 1 means muted and a missing key counts
        		/// as 0, so a fresh install shows ON for both.
        		/// </summary>
        		public void Start() 
		{
		
			// 現在のミュート状態のオプションラベルを更新
			int muteOnB = UserData.Instance.GetInt( "data_mute_bgm", 0 );
			string textB = string.Format( "BGM  -  [{0}]", muteOnB == 1 ? "OFF" : "ON" );
			labelBGM.text = textB;
		
			int muteOnS = UserData.Instance.GetInt( "data_mute_se", 0 );
			string textS = string.Format( "SE  -  [{0}]", muteOnS == 1 ? "OFF" : "ON" );
			labelSE.text = textS;
			// Muted means volume 0, otherwise full volume 1; ClickBGM and ClickSE keep the same
			// mapping.
			SingletonBehaviour<SoundManager>.Instance.volume.BGM = muteOnB == 1 ? 0f : 1f;
			SingletonBehaviour<SoundManager>.Instance.volume.SE = muteOnS == 1 ? 0f : 1f;
			
			// BGM再生
			SingletonBehaviour<SoundManager>.Instance.PlayBGM(0);
		
			// ボタンを表示
			button.SetActive(true);
			
			// The menu starts hidden so only the start button is visible; ClickOption brings it
			// up.
			menu.SetActive(false);
			
			// フェードイン
			SingletonBehaviour<SceneManager>.Instance.FadeIn(0.5f, "ColorFadeTransition");
		}
		
		/// <summary>
		/// At 30 degrees per second about the Y axis, the target completes a full turn every 12
		/// seconds, independent of frame rate.
		/// </summary>
		public void Update()
		{
			// カメラの注視点を回転させる 
			lookAtTarget.transform.rotation = lookAtTarget.transform.rotation * Quaternion.AngleAxis(30 * Time.deltaTime, new Vector3(0,1,0));
		}
		
		public void LateUpdate() 
		{
		}
		
		public void ClickStart()
		{
			// SE再生
			SingletonBehaviour<SoundManager>.Instance.PlaySE(0);
			
			string userName = UserData.Instance.GetString("UserName");
			
			// Without a stored name the player must enter one first; the dialog replaces the start
			// button until OK succeeds or Cancel restores it.
			if( userName == string.Empty )
			{
				nameDialog.SetActive(true);
				button.SetActive(false);
			}
			else
			{
				_loadMainScene();
			}
		}
		
		public void ClickNameDialogOk()
		{
			string name = nameDialog.transform.FindChild("Input").GetComponent<UIInput>().value;
			
			Debug.Log( "input:" + name );
			
			// An empty input does nothing, leaving the dialog open for another try.
			if( name != string.Empty )
			{
				Debug.Log( "UserName : " + name );

				nameDialog.SetActive(false);

				// The name is stored before the server answers, so LobiRegistNameCallback must
				// clear it on failure or ClickStart would skip the dialog next time.
				UserData.Instance.SetString("UserName", name);
				// The first two arguments name this scene's object and the callback method below,
				// so the reply arrives in LobiRegistNameCallback.
				LobiCoreAPIBridge.UpdateUserName("TitleScene", "LobiRegistNameCallback", name);
			}
		}
		
		public void LobiRegistNameCallback(string message)
		{
			Debug.Log ("LobiRegistNameCallback : " + message);
			JSONObject json = new JSONObject(message);
			
			string result = json.GetField("status_code").str;
			// "0" is the only status treated as success; any other code takes the error path.
			if( result == "0" ) 
			{
				_loadMainScene();
			}
			else
			{
				// 失敗したら空文字を入れておく
				UserData.Instance.SetString("UserName", string.Empty);
				
				string resultMessage = json.GetField("error").str;
				messageDialog.SetComment(resultMessage);
				// The start button stays hidden while the message is open; ClickMessageDialogOk
				// restores it.
				messageDialog.Open();
			}
		}

		public void ClickNameDialogCancel()
		{
			// ダイアログ閉じる
			nameDialog.SetActive(false);
			
			// ボタン表示
			button.SetActive(true);
		}
		
		public void ClickMessageDialogOk()
		{
			messageDialog.Close();
		
			// ボタン表示
			button.SetActive(true);
		}
		
		private void _loadMainScene()
		{
			// フェードでゲームシーンに移行
			SingletonBehaviour<SceneManager>.Instance.Load("MainScene", 0.5f, "ColorFadeTransition");
		}
		
		public void ClickRanking()
		{
			// SE再生
			SingletonBehaviour<SoundManager>.Instance.PlaySE(0);

			// LOBIのランキングダイアログを開く
			LobiRankingBridge.PresentRanking();
		}
		
		public void ClickOtherView()
		{
		    Debug.Log( "ClickOtherView" );
			{
		        Debug.Log( "Define Use Kamkord" );
		        Kamcord.ShowWatchView();
		    }
		}
		
		public void ClickOption()
		{
			// SE再生
			SingletonBehaviour<SoundManager>.Instance.PlaySE(0);
			
			// ボタン消してメニュー出す
			button.SetActive(false);
			menu.SetActive(true);
		}
		
		public void ClickBGM()
		{
			// 現在のミュート状態を取得
			int mute = UserData.Instance.GetInt( "data_mute_bgm", 0 );
			
			// ミュートON/OFFを切り替える
			mute = mute == 1 ? 0 : 1;
			// Toggling flips the stored flag: 0 becomes 1 (muted, volume 0, label OFF) and 1
			// becomes 0 (volume 1, label ON).
			UserData.Instance.SetInt( "data_mute_bgm", mute );

			// ミュートON/OFFの状態によって、値を0または1に変更し、反映させる
			float valueB = mute == 1 ? 0f : 1f;
			SingletonBehaviour<SoundManager>.Instance.volume.BGM = valueB;

			// 現在のミュート状態のオプションラベルを更新
			string textB = string.Format( "BGM  -  [{0}]", mute == 1 ? "OFF" : "ON" );
			labelBGM.text = textB;	
		}
		
		public void ClickSE()
		{
			// 現在のミュート状態を取得
			int mute = UserData.Instance.GetInt( "data_mute_se", 0 );

			// ミュートON/OFFを切り替える
			mute = mute == 1 ? 0 : 1;
			UserData.Instance.SetInt( "data_mute_se", mute );

			// ミュートON/OFFの状態によって、値を0または1に変更し、反映させる
			float valueS = mute == 1 ? 0f : 1f;
			SingletonBehaviour<SoundManager>.Instance.volume.SE = valueS;
		
			// 現在のミュート状態のオプションラベルを更新
			string textS = string.Format( "SE  -  [{0}]", mute == 1 ? "OFF" : "ON" );
			labelSE.text = textS;
		}
		
		public void ClickUserName()
		{
			// ボタン消してメニュー出す
			nameDialog.SetActive(true);
			// Both the start button and the menu are hidden; cancelling the dialog returns to the
			// start button, not to the menu.
			button.SetActive(false);
			menu.SetActive(false);
		}
		
		public void ClickOtherGames()
		{			
			{
		        Debug.Log("GameFeat ClickOtherGames");
		
		        Debug.Log("GameFeat Define USE_AD_GAMEFEAT");

		        Debug.Log("GameFeat Show");
		        
		        // Goes through the Android Java layer, so this handler only works in an Android
		        // player; it passes the current Unity activity to the controller's show method.
		        AndroidJavaObject rsObj = new AndroidJavaObject("jp.basicinc.gamefeat.android.sdk.controller.GameFeatAppController"); 
		        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		        AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
		        rsObj.Call("show", currentActivity);
			}
		}
		
		public void ClickMenuBack()
		{
			// ボタン消してメニュー出す
			button.SetActive(true);
			menu.SetActive(false);
		}
	}
}
