// Stand-in for the Unity engine: WWW and WWWForm, a real HTTP GET or form POST run in the background.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>
    /// Unity's WWW is disposable; this stub has no Dispose.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        readonly Task task;
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone => task.IsCompleted;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            task = Task.Run(async () =>
            {
                try
                {
                    using var r = form == null ? await http.GetAsync(url) : await http.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    text = await r.Content.ReadAsStringAsync();
                    if (!r.IsSuccessStatusCode) error = $"{(int)r.StatusCode} {r.ReasonPhrase}";
                }
                catch (Exception e) { error = e.Message; }
            });
        }
    }
}
