// Stand-in for the game engine: WWW and WWWForm over real HTTP (System.Net.Http), done at once.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    public class WWW
    {
        public string text { get; private set; } = "";
        public string error { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>
        /// The request finishes inside the constructor, so isDone is already true on return, unlike
        /// Unity's WWW, which runs in the background and must be yielded on or polled.
        /// </summary>
        public WWW(string url) { Request(url, null); }

        public WWW(string url, WWWForm form) { Request(url, form); }

        void Request(string url, WWWForm form)
        {
            try
            {
                var handler = new HttpClientHandler();
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (!string.IsNullOrEmpty(proxy))
                {
                    handler.Proxy = new WebProxy(proxy);
                    handler.UseProxy = true;
                }
                else handler.UseProxy = false;

                using (var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
                using (var response = form == null
                    ? client.GetAsync(url).GetAwaiter().GetResult()
                    : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).GetAwaiter().GetResult())
                {
                    string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (response.IsSuccessStatusCode) text = body;
                    else error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                text = "";
                error = e.Message;
            }
            isDone = true;
        }
    }
}
