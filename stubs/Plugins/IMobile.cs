// Stand-in for the i-mobile ads SDK: each call logs what it would register or show.
using UnityEngine;

public class IMobileIconParams { public int iconNumber; public bool iconTitleShadowEnable; }

public static class IMobileSdkAdsUnityPlugin
{
    public enum AdType { BIG_BANNER, Banner }
    public enum AdAlignPosition { CENTER, Center }
    public enum AdValignPosition { BOTTOM, Top }
    static void Log(string s) { Debug.Log("i-mobile: " + s); }
    public static void registerFullScreen(string publisher, string media, string spot) { Log("registerFullScreen " + publisher + " " + media + " " + spot); }
    public static void registerInline(string publisher, string media, string spot) { Log("registerInline " + publisher + " " + media + " " + spot); }
    public static void start(string spot) { Log("start " + spot); }
    public static void show(string spot) { Log("show " + spot); }
    public static void show(string spot, AdType type, AdAlignPosition align, AdValignPosition valign) { show(spot, type, align, valign, null); }
    public static void show(string spot, AdType type, AdAlignPosition align, AdValignPosition valign, IMobileIconParams icons)
    {
        Log("show " + spot + " " + type + " " + align + " " + valign + (icons != null ? " icons " + icons.iconNumber : ""));
    }
}
