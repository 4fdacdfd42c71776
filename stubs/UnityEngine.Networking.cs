// Stand-in for Unity's web requests (UnityEngine.Networking: UnityWebRequest, DownloadHandler), written for this
// build. A request really goes, with System.Net.Http, to the address the caller gives, on a background task;
// its AsyncOperation is done when the answer (or the failure) is in. A failure to get any answer is a
// network error with the reason in error; an answer with a status of 400 or more is an HTTP error.
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;

        public string text => m_Data == null ? "" : Encoding.UTF8.GetString(m_Data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        private UnityWebRequestAsyncOperation m_Operation;
        private string m_Error;
        private long m_ResponseCode;
        private bool m_NetworkError;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone => m_Operation != null && m_Operation.isDone;
        public string error => isDone ? m_Error : null;
        public long responseCode => isDone ? m_ResponseCode : 0;
        public bool isNetworkError => isDone && m_NetworkError;
        public bool isHttpError => isDone && !m_NetworkError && m_ResponseCode >= 400;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            var request = (url, method, handler: downloadHandler);
            Task.Run(async () =>
            {
                try
                {
                    using var message = new HttpRequestMessage(new HttpMethod(request.method), request.url);
                    using var response = await s_Client.SendAsync(message, m_Cancel.Token);
                    var body = await response.Content.ReadAsByteArrayAsync(m_Cancel.Token);
                    m_ResponseCode = (long)response.StatusCode;
                    if (request.handler != null) request.handler.m_Data = body;
                    if (m_ResponseCode >= 400) m_Error = $"HTTP/{response.Version.Major}.{response.Version.Minor} {m_ResponseCode} {response.ReasonPhrase}";
                }
                catch (Exception e)
                {
                    m_NetworkError = true;
                    m_Error = m_Cancel.IsCancellationRequested ? "Request aborted" : (e.InnerException ?? e).Message;
                }
                m_Operation.Finish();
            });
            return m_Operation;
        }

        // Stops a request still under way (it ends as aborted).
        public void Dispose()
        {
            m_Cancel.Cancel();
        }
    }
}
