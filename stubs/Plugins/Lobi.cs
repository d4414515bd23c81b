// Stand-in for the Lobi sign-in and ranking SDK: calls are logged, callbacks answer success on a later frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Kayac.Lobi.SDK
{
    public class LobiCallbackHost : MonoBehaviour
    {
        static LobiCallbackHost host;
        internal static Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();
        internal static LobiCallbackHost Host()
        {
            if (host != null) return host;
            scores.Clear();
            var go = new GameObject("[Lobi]");
            Object.DontDestroyOnLoad(go);
            return host = go.AddComponent<LobiCallbackHost>();
        }
        internal static void Call(string log, string gameObjectName, string callbackName)
        {
            Debug.Log("Lobi: " + log);
            Host().StartCoroutine(host.Answer(gameObjectName, callbackName));
        }
        IEnumerator Answer(string gameObjectName, string callbackName)
        {
            yield return null;
            var go = GameObject.Find(gameObjectName);
            if (go != null) go.SendMessage(callbackName, "{\"status_code\":\"0\"}");
        }
    }

    public static class LobiCoreAPIBridge
    {
        public static void SignupWithBaseName(string gameObjectName, string callbackName, string baseName) { LobiCallbackHost.Call("SignupWithBaseName " + baseName, gameObjectName, callbackName); }
        public static void UpdateUserName(string gameObjectName, string callbackName, string name) { LobiCallbackHost.Call("UpdateUserName " + name, gameObjectName, callbackName); }
    }

    public static class LobiRankingBridge
    {
        /// <summary>
        /// The real Lobi call opens its ranking screen. This stub only logs the scores that
        /// SendRanking stored since the callback host was created.
        /// </summary>
        public static void PresentRanking()
        {
            LobiCallbackHost.Host();
            string s = "";
            foreach (var p in LobiCallbackHost.scores) s += " " + p.Key + ": " + string.Join(", ", p.Value);
            Debug.Log("Lobi: PresentRanking" + s);
        }
    }
}

public static class LobiRankingAPIBridge
{
    public static void SendRanking(string gameObjectName, string callbackName, string rankingId, long score)
    {
        Kayac.Lobi.SDK.LobiCallbackHost.Call("SendRanking " + rankingId + " " + score, gameObjectName, callbackName);
        var s = Kayac.Lobi.SDK.LobiCallbackHost.scores;
        if (!s.ContainsKey(rankingId)) s[rankingId] = new List<long>();
        s[rankingId].Add(score);
    }
}
