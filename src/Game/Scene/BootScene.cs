/*
 * Startup scene behaviour. Awake caps the frame rate at 60 and sets a first-boot flag. It then
 * signs the user up, registering the object BootScene and its SignupCallback as the reply target.
 * Next it registers and starts one fullscreen and two inline ad spots, and activates an Android
 * plugin through the current activity. Start then hands off to TitleScene with a half-second
 * colour fade.
 */
using UnityEngine;

namespace Game.Scene
{
	public class BootScene : GameBehaviour
	{
		public void Awake()
		{
			Application.targetFrameRate = 60;
			// With the key unset, the 0 default sends this branch to write 1.
			if (Data.UserData.Instance.GetInt("first_boot", 0) == 0)
			{
				Data.UserData.Instance.SetInt("first_boot", 1);
			}
			string userName = Data.UserData.Instance.GetString("UserName");
			// An empty stored name falls back to Pilot before signup.
			if (userName == string.Empty)
			{
				userName = "Pilot";
			}
			Debug.Log("Lobi Signup : " + userName);
			Kayac.Lobi.SDK.LobiCoreAPIBridge.SignupWithBaseName("BootScene", "SignupCallback", userName);
			IMobileSdkAdsUnityPlugin.registerFullScreen("PUBLISHER_ID", "MEDIA_ID", "FULLSCREEN_SPOT_ID");
			IMobileSdkAdsUnityPlugin.start("FULLSCREEN_SPOT_ID");
			IMobileSdkAdsUnityPlugin.registerInline("PUBLISHER_ID", "MEDIA_ID", "INLINE_SPOT_ID_1");
			IMobileSdkAdsUnityPlugin.start("INLINE_SPOT_ID_1");
			IMobileSdkAdsUnityPlugin.registerInline("PUBLISHER_ID", "MEDIA_ID", "INLINE_SPOT_ID_2");
			IMobileSdkAdsUnityPlugin.start("INLINE_SPOT_ID_2");
			// Only the second inline spot is shown here, as a big banner at bottom centre; the
			// fullscreen spot is shown later by MainScene.ClickTitle.
			IMobileSdkAdsUnityPlugin.show("INLINE_SPOT_ID_2", IMobileSdkAdsUnityPlugin.AdType.BIG_BANNER, IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER, IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM);
			Debug.Log("GameFeat Loading...");
			// Reads the current activity from the Unity player class and passes it, with three
			// false flags, to the plugin's static activateGF.
			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaClass gameFeatPlugin = new AndroidJavaClass("jp.basicinc.gamefeat.android.unity.GameFeatUnityPlugin");
			gameFeatPlugin.CallStatic("activateGF", new object[]
			{
				currentActivity,
				false,
				false,
				false
			});
		}

		public void SignupCallback(string message)
		{
			Debug.Log("Lobi SignupCallback:" + message);
		}

		public void Start()
		{
			SolsaVex.SingletonBehaviour<SolsaVex.SceneManager>.Instance.Load("TitleScene", 0.5f, "ColorFadeTransition");
		}

		public void Update()
		{
		}

		public void LateUpdate()
		{
		}
	}
}
