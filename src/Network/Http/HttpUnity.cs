using Quarelio.Common;
using Quarelio.Json;
using Quarelio.Unity.Utils;
using Quarelio.UniRx;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Quarelio.Unity.Core;

namespace Quarelio.Unity.Network.Http
{
    public class HttpUnity : IHttp, INetwork
    {
        #region Network
        /// <summary>
        /// Set by Init and used only to resolve request paths that do not start with "http".
        /// </summary>
        IServerMode serverMode;

        public void Init(IServerMode serverMode)
        {            
            this.serverMode = serverMode;
        }

        public void Request(IHttpRequest request)
        {
            // Returns at once; the transfer and the OnResponse call happen in later frames.
            MainThreadDispatcher.StartCoroutine(_CreateWWWRequest(request));
        }

        IEnumerator _CreateWWWRequest(IHttpRequest request)
        {            
            string url = request.CustomUrl;
            // CustomUrl wins when non-empty; otherwise a path beginning with "http" is used as is,
            // and anything else, such as "user/login", goes through serverMode.GetBaseUrl.
            if(string.IsNullOrEmpty(request.CustomUrl))
            {
                if (!request.Path.StartsWith("http"))
                    url = serverMode.GetBaseUrl(request.Path);
                else
                    url = request.Path;                
            }

            string encodeGetParams = string.Empty;
            // A POST with no fields gets a random es_post_id field, so the form below is non-null
            // and the request takes the form-posting branch instead of the bodyless URL branch.
            if (request.Method == HttpMethod.POST)
            {
                if (request.RequestData == null)
                    request.RequestData = new Dictionary<string, string>();

                if (request.RequestData.Count == 0)
                    request.RequestData.Add("es_post_id", System.Guid.NewGuid().ToString());
            }

            Dictionary<string, string> headers = null;
            // Header values are flattened with ToString, so every value must be non-null.
            if(request.Headers != null && request.Headers.Count > 0)
            {
                headers = new Dictionary<string, string>();
                foreach(string key in request.Headers.Keys)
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
                    // Byte arrays become binary form parts and stay out of the query string; every
                    // other value is converted with ToString and goes into both the form and the
                    // query string.
                    if(data is byte[])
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
            
            // Drops the leading "&" and prefixes "?": fields a=1 and b=2 give "&a=1&b=2", then
            // "?a=1&b=2"; with only binary fields the query stays empty.
            if(!string.IsNullOrEmpty(encodeGetParams))
                encodeGetParams = "?" + encodeGetParams.Substring(1, encodeGetParams.Length - 1);                        
            
            WWW www;
            // Only GET appends the query string; any other method with fields sends form.data as
            // the body, and one without fields falls through to a plain request without a body.
            if (request.Method == HttpMethod.GET)
            {
                if (headers == null)
                    www = new WWW(url + encodeGetParams);
                else
                    www = new WWW(url + encodeGetParams, null, headers);
            }
            else if (form != null)
            {
                if (headers == null)
                    www = new WWW(url, form.data);
                else
                    www = new WWW(url, form.data, headers);
            }
            else
            {
                if (headers == null)
                    www = new WWW(url);
                else
                    www = new WWW(url, null, headers);
            }

            if (AppSetting.EnableVerboseLog)
            {
                Log.Info(ColorUtil.GetTextColor(Color.yellow, "HttpRequest") + "\n" +
                                                  url +
                                                  (request.Method == HttpMethod.GET ? encodeGetParams : string.Empty) + "\n" +
                                                  string.Format("Method: {0}\n", request.Method) +
                                                  "Post: " + request.RequestData.ToJsonFormat() + "\n" +
                                                  "Headers: " + request.Headers.ToJsonFormat());
            }

            float progress = 0;
            // Runs only when OnProgress is set, polling once per frame and reporting whole
            // percentages only when progress changes, so 0.456 is reported as 45.
            while (request.OnProgress != null && !(www.isDone) && progress < 1)
            {
                if (Mathf.Abs(progress - www.progress) > float.Epsilon)
                {
                    progress = www.progress;
                    request.OnProgress(Mathf.FloorToInt(progress * 100));
                }
                yield return null;
            }
            // Waits for completion in every case, including when the progress loop was skipped or
            // ended early.
            yield return www;

            // The response is built before Dispose, so its text, bytes and headers are read while
            // the WWW is still alive.
            if (request.OnResponse != null)
            {                
                request.OnResponse(CreateResponse(request, www));
            }

            www.Dispose();            
        }

        /// <summary>
        /// Copies body text, error, bytes and headers into an HttpResponse, then sets Status and
        /// may replace Error with a message taken from a JSON body.
        /// </summary>
        private static HttpResponse CreateResponse(IHttpRequest request, WWW www)
        {
            HttpResponse httpResponse = new HttpResponse(request, www.text, www.error, www.bytes, www.responseHeaders);

            if (!string.IsNullOrEmpty(www.error))
            {
                int code;
                // A purely numeric error is used whole, otherwise its first three characters are
                // tried, so "404 Not Found" gives 404; error text without a leading number leaves
                // Status at 0.
                if (int.TryParse(www.error, out code))
                {
                    httpResponse.Status = code;
                }
                else if (www.error.Length > 3 &&
                         int.TryParse(www.error.Substring(0, 3), out code))
                {
                    httpResponse.Status = code;
                }

                // A body containing both braces is treated as JSON, and its "error" entry replaces
                // the WWW error, a list becoming one line per item; parse failures or a missing
                // "error" key are swallowed and keep the original text.
                if (!string.IsNullOrEmpty(www.text) &&
                    www.text.Contains("{") &&
                    www.text.Contains("}"))
                {
                    try
                    {
                        Dictionary<string, object> jsonCallback = www.text.JsonToObject<Dictionary<string, object>>();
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
            else
            {                
                // An empty error means 200 here, whatever the server sent.
                httpResponse.Status = 200;
            }            

            if (AppSetting.EnableVerboseLog)
            {
                Dictionary<string, object> log = new Dictionary<string, object>();                
                log.Add("Status", httpResponse.Status);
                // Status 0 logs the transport error; any other status logs the body.
                if (httpResponse.Status == 0)
                    log.Add("Error", www.error);
                else
                    log.Add("Response", www.text);

                string response = www.text;
                // If formatting the log dictionary throws, the raw body is logged instead.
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
