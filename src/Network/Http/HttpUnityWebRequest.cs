/*
 * HTTP backend on UnityWebRequest, the one HttpHandler installs: each request runs as a coroutine
 * on the main thread dispatcher that waits for the end of the frame, resolves the URL, builds a
 * GET, form POST or JSON PUT/POST_RAW request, applies headers, redirect limit and a certificate
 * handler keyed from HttpHandler, sends, reports progress, and hands an HttpResponse to OnResponse
 * before disposing the request. Status comes from the response code, and a JSON body may supply
 * the error message.
 */
using Quarelio.Common;
using Quarelio.Json;
using Quarelio.Unity.Utils;
using Quarelio.UniRx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Network.Http
{
    public class HttpUnityWebRequest : IHttp, INetwork
    {
        #region Network
        IServerMode serverMode;

        public void Init(IServerMode serverMode)
        {
            this.serverMode = serverMode;
        }

        public void Request(IHttpRequest request)
        {
            MainThreadDispatcher.StartCoroutine(_CreateWWWRequest(request));
        }

        IEnumerator _CreateWWWRequest(IHttpRequest request)
        {
            // Defers all request building to the end of the current frame, so data, headers
            // (including HttpHandler.SetHeader calls on the shared dictionary) or the certificate
            // key changed later in the same frame are still picked up.
            yield return new WaitForEndOfFrame();
            string url = request.CustomUrl;
            // CustomUrl first, then a path starting with "http" as is, else
            // serverMode.GetBaseUrl(Path).
            if (string.IsNullOrEmpty(request.CustomUrl))
            {
                if (!request.Path.StartsWith("http"))
                    url = serverMode.GetBaseUrl(request.Path);
                else
                    url = request.Path;
            }

            string encodeGetParams = string.Empty;
            // POST and POST_RAW with no fields get a random es_post_id field, so the POST form is
            // never empty and the POST_RAW JSON holds at least that field.
            if (request.Method == HttpMethod.POST || request.Method == HttpMethod.POST_RAW)
            {
                if (request.RequestData == null)
                    request.RequestData = new Dictionary<string, string>();

                if (request.RequestData.Count == 0)
                    request.RequestData.Add("es_post_id", System.Guid.NewGuid().ToString());
            }                                       

            Dictionary<string, string> headers = null;
            if (request.Headers != null && request.Headers.Count > 0)
            {
                headers = new Dictionary<string, string>();
                foreach (string key in request.Headers.Keys)
                {
                    string value = request.Headers[key].ToString();
                    headers.Add(key, value);
                }
            }

            WWWForm form = null;
            if (request.RequestData != null && request.RequestData.Count > 0)
            {
                form = new WWWForm();
                foreach (string key in request.RequestData.Keys)
                {
                    object data = request.RequestData[key];
                    // Binary values go only into the form; other values go into the form and,
                    // escaped, into the query string that only GET uses.
                    if (data is byte[])
                    {
                        form.AddBinaryData(key, data as byte[]);
                    }
                    else
                    {
                        string value = data.ToString();
                        form.AddField(key, value);
                        encodeGetParams += string.Format("&{0}={1}", UnityWebRequest.EscapeURL(key), UnityWebRequest.EscapeURL(value));
                    }
                }
            }

            if(!string.IsNullOrEmpty(encodeGetParams))
                encodeGetParams = "?" + encodeGetParams.Substring(1, encodeGetParams.Length - 1);

            UnityWebRequest www;
            // GET appends the query; PUT and POST_RAW send RequestData serialized as JSON; POST
            // sends the form; any other method becomes a bare GET to the URL without fields.
            if (request.Method == HttpMethod.GET)
            {
                www = UnityWebRequest.Get(url + encodeGetParams);
            }
            else if(request.Method == HttpMethod.PUT || request.Method == HttpMethod.POST_RAW)
            {
                String jsonData = JsonUtil.Serialize(request.RequestData);
                // With UTF8 encoding the serialized JSON passes through JsonUnicodeToUTF8 before
                // sending; with Unicode it is sent as serialized.
                if (request.Encoding == HttpEncoding.UTF8)
                    jsonData = JsonUtil.JsonUnicodeToUTF8(jsonData);

                www = UnityWebRequest.Put(url, jsonData);
                // UnityWebRequest.Put fixes the method to PUT, so POST_RAW switches it to POST
                // while keeping the raw JSON body and JSON content type.
                if (request.Method == HttpMethod.POST_RAW)
                    www.method = "POST";
                www.SetRequestHeader("Content-Type", "application/json");
            }
            else if (request.Method == HttpMethod.POST)
            {
                www = UnityWebRequest.Post(url, form);                
            }
            else
            {
                www = UnityWebRequest.Get(url);
            }

            // Caller headers are applied after the method-specific Content-Type, each value
            // written with ToString.
            if (headers != null)
            {
                foreach (string key in headers.Keys)
                    www.SetRequestHeader(key, headers[key].ToString());
            }

            if (AppSetting.EnableVerboseLog)
            {
                Log.Info(ColorUtil.GetTextColor(Color.yellow, "HttpRequest") + "\n" +
                                                  url +
                                                  (request.Method == HttpMethod.GET ? encodeGetParams : string.Empty) + "\n" +
                                                  string.Format("Method: {0}\n", request.Method) +
                                                  "Post: " + (request.Encoding == HttpEncoding.Unicode ? request.RequestData.ToJsonFormat() : JsonUtil.JsonUnicodeToUTF8(request.RequestData.ToJsonFormat())) + "\n" +
                                                  "Headers: " + (request.Encoding == HttpEncoding.Unicode ? request.Headers.ToJsonFormat() : JsonUtil.JsonUnicodeToUTF8(request.Headers.ToJsonFormat())));
            }

            // RedirectLimit is 0 unless the caller set it, and at 0 UnityWebRequest follows no
            // redirects.
            www.redirectLimit = request.RedirectLimit;
            // The public key is read from the HttpHandler singleton as each request is built,
            // tying this backend to that singleton.
            www.certificateHandler = new CustomCertificateHandler(Singleton<HttpHandler>.Instance.Certificate_Public_Key);

            UnityWebRequestAsyncOperation operation = www.SendWebRequest();
            float progress = 0;
            // Uses download progress only, reported as whole percentages once per frame when it
            // changes, so time spent uploading shows no progress.
            while (request.OnProgress != null && !(www.isDone) && progress < 1)
            {
                if (Math.Abs(progress - www.downloadProgress) > float.Epsilon)
                {
                    progress = www.downloadProgress;
                    request.OnProgress(Mathf.FloorToInt(progress * 100));
                }
                yield return null;
            }
            // Awaits the operation however the progress loop ended.
            yield return operation;

            if (request.OnResponse != null)
            {
                // Built before Dispose, because the response reads from the download handler.
                request.OnResponse(CreateResponse(request, www));
            }

            www.Dispose();
        }

        private static HttpResponse CreateResponse(IHttpRequest request, UnityWebRequest www)
        {
            HttpResponse httpResponse = new HttpResponse(request, www.downloadHandler.text, www.error, www.downloadHandler.data, www.GetResponseHeaders());
            // responseCode is 0 when no response arrived, such as on a connection failure, and
            // that 0 becomes Status.
            httpResponse.Status = Convert.ToInt32(www.responseCode);

            // Only on error: a body holding both braces is parsed as JSON and its "error" entry
            // replaces the error text, a list becoming one line per item; any parse failure keeps
            // the original text.
            if (!string.IsNullOrEmpty(www.error))
            {
                if (!string.IsNullOrEmpty(www.downloadHandler.text) &&
                    www.downloadHandler.text.Contains("{") &&
                    www.downloadHandler.text.Contains("}"))
                {
                    try
                    {
                        Dictionary<string, object> jsonCallback = www.downloadHandler.text.JsonToObject<Dictionary<string, object>>();
                        List<object> errorList = jsonCallback["error"] as List<object>;
                        if (errorList == null)
                            httpResponse.Error = jsonCallback["error"].ToString();
                        else
                        {                            
                            var stringBuilder = new System.Text.StringBuilder();
                            foreach (var item in errorList)
                                stringBuilder.AppendLine(item.ToString());

                            httpResponse.Error = stringBuilder.ToString();
                        }
                    }
                    catch { }
                }
            }

            if (AppSetting.EnableVerboseLog)
            {
                Dictionary<string, object> log = new Dictionary<string, object>();
                log.Add("Status", httpResponse.Status);
                // Status 0 logs the transport error; anything else logs the body text.
                if (httpResponse.Status == 0)
                    log.Add("Error", www.error);
                else
                    log.Add("Response", www.downloadHandler.text);

                string response = www.downloadHandler.text;
                // Falls back to the raw body if the log dictionary cannot be formatted.
                try
                {
                    response = log.ToJsonFormat();
                }
                catch { }

                Log.Info(ColorUtil.GetTextColor(Color.cyan, "HttpResponse") + "\n" + www.url + "\n" +
                            response);
            }

            return httpResponse;
        }
        #endregion
    }
}
