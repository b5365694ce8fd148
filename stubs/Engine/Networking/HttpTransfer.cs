// Stand-in for Unity's native HTTP backend: one request over System.Net.Http on a background task, shared by WWW and UnityWebRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Starts at once on a background task; the main thread polls isDone. The result fields are written before isDone
    /// flips and are read only after it.
    /// </summary>
    internal sealed class HttpTransfer
    {
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private volatile bool done;
        private volatile float progress;

        /// <summary>The status code, 0 when no response came.</summary>
        public long responseCode;
        /// <summary>"HTTP/1.1 404 Not Found", null when no response came.</summary>
        public string statusLine;
        /// <summary>The response and content headers (several values joined by ", "), null when no response came.</summary>
        public Dictionary<string, string> headers;
        public byte[] body = new byte[0];
        /// <summary>The exception's message when the request failed without a response.</summary>
        public string exceptionMessage;

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>Once done: the failure's message when no response came, the status line for an error status, else null.</summary>
        public string error
        {
            get { return exceptionMessage ?? (responseCode >= 400 ? statusLine : null); }
        }

        public float progress01
        {
            get { return progress; }
        }

        /// <summary>A URL without a scheme gets http://, as Unity does.</summary>
        public static string WithScheme(string url)
        {
            return url.Contains("://") ? url : "http://" + url;
        }

        public HttpTransfer(string url, string method, byte[] payload, Dictionary<string, string> requestHeaders,
            int redirectLimit, CertificateHandler certificateHandler)
        {
            var headerCopy = new Dictionary<string, string>(requestHeaders);
            Task.Run(() => Run(url, method, payload, headerCopy, redirectLimit, certificateHandler));
        }

        public void Abort()
        {
            cancel.Cancel();
        }

        private async Task Run(string url, string method, byte[] payload, Dictionary<string, string> requestHeaders,
            int redirectLimit, CertificateHandler certificateHandler)
        {
            try
            {
                var handler = new HttpClientHandler();
                handler.AllowAutoRedirect = redirectLimit > 0;
                if (redirectLimit > 0)
                    handler.MaxAutomaticRedirections = redirectLimit;
                if (certificateHandler != null)
                    handler.ServerCertificateCustomValidationCallback =
                        (message, certificate, chain, errors) => certificateHandler.Validate(certificate.GetRawCertData());
                using (var client = new HttpClient(handler))
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (payload != null)
                        request.Content = new ByteArrayContent(payload);
                    foreach (var pair in requestHeaders)
                    {
                        if (request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) || request.Content == null)
                            continue;
                        request.Content.Headers.Remove(pair.Key);
                        request.Content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                    }
                    using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
                    {
                        var received = new Dictionary<string, string>();
                        foreach (var header in response.Headers)
                            received[header.Key] = string.Join(", ", header.Value);
                        foreach (var header in response.Content.Headers)
                            received[header.Key] = string.Join(", ", header.Value);
                        long length = response.Content.Headers.ContentLength ?? -1;
                        var buffer = new MemoryStream();
                        using (var stream = await response.Content.ReadAsStreamAsync(cancel.Token))
                        {
                            var chunk = new byte[16384];
                            int read;
                            while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
                            {
                                buffer.Write(chunk, 0, read);
                                if (length > 0)
                                    progress = Math.Min(1f, (float)buffer.Length / length);
                            }
                        }
                        body = buffer.ToArray();
                        headers = received;
                        responseCode = (long)response.StatusCode;
                        statusLine = ("HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase).TrimEnd();
                    }
                }
            }
            catch (Exception e)
            {
                exceptionMessage = e.Message;
            }
            finally
            {
                progress = 1f;
                done = true;
            }
        }
    }
}
