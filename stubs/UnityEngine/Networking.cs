// Stand-in for Unity's UnityWebRequest: GET over HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequest
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string m_Url;
        Task m_Task;

        UnityWebRequest(string url) { m_Url = url; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        /// <summary>Null on success.</summary>
        public string error { get; private set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        /// <summary>Done when the answer has come.</summary>
        public AsyncOperation SendWebRequest()
        {
            m_Task = Send();
            return new AsyncOperation { m_IsDone = () => m_Task.IsCompleted };
        }

        async Task Send()
        {
            try
            {
                var response = await s_Client.GetAsync(m_Url);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
