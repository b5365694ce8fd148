// Stand-in for Unity's networking (UnityWebRequest, DownloadHandler, CertificateHandler): real HTTP through System.Net.Http.
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    /// <summary>Decides each HTTPS server certificate (called on the request's background thread).</summary>
    public class CertificateHandler
    {
        /// <summary>Unity's default refuses every certificate; a subclass decides.</summary>
        protected virtual bool ValidateCertificate(byte[] certificateData)
        {
            return false;
        }

        internal bool Validate(byte[] certificateData)
        {
            return ValidateCertificate(certificateData);
        }
    }

    public class DownloadHandler
    {
        internal UnityWebRequest owner;

        /// <summary>The body received so far: empty until the response is in.</summary>
        public byte[] data
        {
            get { return owner.transfer != null && owner.transfer.isDone ? owner.transfer.body : new byte[0]; }
        }

        /// <summary>The body as UTF-8 text.</summary>
        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    /// <summary>
    /// SendWebRequest starts the request on a background task; isDone turns true once the response (or the failure) is
    /// in, and the returned operation completes in the next frame step of the hidden dispatcher that sees it.
    /// </summary>
    public class UnityWebRequest : System.IDisposable
    {
        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        private byte[] payload;
        private string requestUrl;
        internal HttpTransfer transfer;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public string url
        {
            get { return requestUrl; }
            set { requestUrl = HttpTransfer.WithScheme(value); }
        }

        public string method { get; set; }

        public int redirectLimit { get; set; } = 32;

        public CertificateHandler certificateHandler { get; set; }

        public DownloadHandler downloadHandler
        {
            get { return handler; }
            set
            {
                handler = value;
                if (handler != null)
                    handler.owner = this;
            }
        }
        private DownloadHandler handler;

        public bool isDone
        {
            get { return transfer != null && transfer.isDone; }
        }

        public float downloadProgress
        {
            get { return transfer != null ? transfer.progress01 : 0f; }
        }

        /// <summary>0 until a response is in.</summary>
        public long responseCode
        {
            get { return isDone ? transfer.responseCode : 0; }
        }

        /// <summary>Null on success; "HTTP/1.1 404 Not Found" for an error status; the failure's message when no response came.</summary>
        public string error
        {
            get { return isDone ? transfer.error : null; }
        }

        /// <summary>Form-encodes the text: a space becomes "+", reserved and non-ASCII characters %XX of their UTF-8 bytes.</summary>
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        /// <summary>Sends the form's data with the form's Content-Type.</summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var request = new UnityWebRequest(uri, "POST");
            request.payload = formData.data;
            foreach (var header in formData.headers)
                request.SetRequestHeader(header.Key, header.Value);
            return request;
        }

        /// <summary>Sends the text as UTF-8.</summary>
        public static UnityWebRequest Put(string uri, string bodyData)
        {
            var request = new UnityWebRequest(uri, "PUT");
            request.payload = Encoding.UTF8.GetBytes(bodyData);
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            requestHeaders[name] = value;
        }

        /// <summary>The response headers, or null when no response came.</summary>
        public Dictionary<string, string> GetResponseHeaders()
        {
            return isDone ? transfer.headers : null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            transfer = new HttpTransfer(url, method, payload, requestHeaders, redirectLimit, certificateHandler);
            var operation = new UnityWebRequestAsyncOperation();
            Quarelio.UniRx.MainThreadDispatcher.StartCoroutine(CompleteWhenDone(operation));
            return operation;
        }

        private IEnumerator CompleteWhenDone(UnityWebRequestAsyncOperation operation)
        {
            while (!isDone)
                yield return null;
            operation.Complete();
        }

        /// <summary>Aborts a request still running.</summary>
        public void Dispose()
        {
            if (transfer != null && !transfer.isDone)
                transfer.Abort();
        }
    }
}
