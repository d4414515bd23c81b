/*
 * Sends HTTP GET and form POST requests with Unity's WWW and reports through a callback. Each
 * request starts a coroutine that waits until the request is done or 5 seconds pass, logs the
 * outcome, then calls the callback with the WWW object. The caller also gets the same object back
 * at once and can poll it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SolsaVex {
    class Scheme : SingletonBehaviour<Scheme> {
        private const float TIME_OUT = 5.0f;
        public delegate void onComplete(WWW www);

        /// <summary>
        /// 指定されたURLに対してGET通信
        /// </summary>
        /// <returns>通信状況</returns>
        /// <param name="url">リクエスト先URL</param>
        public WWW GET(string url, onComplete callback) {
            WWW www = new WWW(url);
            StartCoroutine(WaitForRequest(www, callback));
            return www;
        }
        /// <summary>
        /// 指定されたURLに対してPOST通信。
        /// </summary>
        /// <returns>通信状況</returns>
        /// <param name="url">リクエスト先URL</param>
        /// <param name="post">送信するフォーム</param>
        public WWW POST(string url, Dictionary<string, string> post, onComplete callback) {
            WWWForm form = new WWWForm();
            // Each dictionary entry becomes one form field.
            foreach(KeyValuePair<string, string> pair in post) {
                form.AddField(pair.Key, pair.Value);
            }
            WWW www = new WWW(url, form);
            StartCoroutine(WaitForRequest(www, callback));
            return www;
        }

        private IEnumerator WaitForRequest(WWW www, onComplete callback) {
            yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, TIME_OUT));
            // After a timeout isDone is still false, so this logs as an error even when error is
            // null; the callback runs in both cases, so callers should check isDone.
            if(www.isDone && www.error == null) {
                Debug.Log("WWW Success: " + www.text);
            }else{
                Debug.Log("WWW Error: " + www.error);
            }

            if(callback != null)
                callback(www);
        }

        private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout){
            float requestTime = Time.time;
            // Time.time is scaled game time, so with a time scale of 0 the timeout never elapses.
            while(false == www.isDone){
                if (Time.time - requestTime < timeout){
                    yield return null;
                }else{
                    Debug.LogWarning("TimeOut");
                    break;
                }
            }
            yield return null;
        }

    }
}
