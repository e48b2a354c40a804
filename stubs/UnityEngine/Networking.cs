// Stand-in for Unity's web requests (WWWForm, UnityEngine.Networking.UnityWebRequest): the form is
// posted over real HTTP when the request is sent, and the answer is there when the yield resumes.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => _fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string _url;
        readonly WWWForm _form;

        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public string error { get; private set; }
        public float downloadProgress => isDone ? 1 : 0;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url, WWWForm form) { _url = url; _form = form; }

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest(uri, formData);

        [Obsolete("Use SendWebRequest")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public void Dispose() { }

        /// <summary>
        /// Blocks until the answer arrives, unlike Unity, where the request runs on while the
        /// caller's coroutine waits.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                if (PlayerLoop.Reachability == NetworkReachability.NotReachable) throw new HttpRequestException("Cannot resolve destination host");
                var answer = _client.PostAsync(_url, new FormUrlEncodedContent(_form._fields)).GetAwaiter().GetResult();
                downloadHandler.text = answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
            catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException || e is OperationCanceledException)
            {
                isNetworkError = true;
                error = e.Message;
            }
            isDone = true;
            return new UnityWebRequestAsyncOperation();
        }
    }
}
