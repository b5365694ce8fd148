// Stand-in for Unity's legacy UnityEngine.WWW: real HTTP through System.Net.Http; a coroutine yielding it waits until it is done.
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// The request starts in the constructor on a background task: a GET, or a POST when postData is given
    /// (Content-Type application/x-www-form-urlencoded unless the headers name one).
    /// </summary>
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        private readonly HttpTransfer transfer;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = HttpTransfer.WithScheme(url);
            var requestHeaders = new Dictionary<string, string>();
            if (postData != null)
                requestHeaders["Content-Type"] = "application/x-www-form-urlencoded";
            if (headers != null)
            {
                foreach (var header in headers)
                    requestHeaders[header.Key] = header.Value;
            }
            transfer = new HttpTransfer(this.url, postData == null ? "GET" : "POST", postData, requestHeaders, 32, null);
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return transfer.isDone; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public float progress
        {
            get { return transfer.progress01; }
        }

        /// <summary>The body; empty until done.</summary>
        public byte[] bytes
        {
            get { return isDone ? transfer.body : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        /// <summary>Null on success; "404 Not Found" (the status line without the version) for an error status; the failure's message when no response came.</summary>
        public string error
        {
            get
            {
                if (!isDone || transfer.error == null)
                    return null;
                if (transfer.exceptionMessage != null)
                    return transfer.exceptionMessage;
                return transfer.statusLine.Substring(transfer.statusLine.IndexOf(' ') + 1);
            }
        }

        /// <summary>The response headers with "STATUS" holding the status line; empty when no response came.</summary>
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                var result = new Dictionary<string, string>();
                if (isDone && transfer.headers != null)
                {
                    foreach (var header in transfer.headers)
                        result[header.Key] = header.Value;
                    result["STATUS"] = transfer.statusLine;
                }
                return result;
            }
        }

        /// <summary>Aborts a request still running.</summary>
        public void Dispose()
        {
            if (!transfer.isDone)
                transfer.Abort();
        }
    }
}
