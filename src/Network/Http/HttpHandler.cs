/*
 * Central entry point for HTTP calls: a hidden singleton that wraps caller options in an
 * HttpRequest, hands it to an IHttp backend and, on reply, first raises preHandleRespone and then
 * the caller's callback with an HttpResult plus the body as bytes, text or JSON-decoded models.
 * Init creates the UnityWebRequest backend from the configured server mode and subscribes
 * PreProcessHttp, so non-200 replies reach the dispatcher before any callback. One header
 * dictionary is shared by reference with every request built here.
 */
using Quarelio.Common;
using Quarelio.Json;
using Quarelio.UniRx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quarelio.Unity.Network.Http
{
    public sealed class HttpHandler : Singleton<HttpHandler>
    {
        /// <summary>
        /// Null until LoadConfig runs, which Init does, so Request cannot work before
        /// initialization.
        /// </summary>
        private IHttp _http = null;

        /// <summary>
        /// Read by the UnityWebRequest backend when it builds each request, so a change applies to
        /// requests not yet sent.
        /// </summary>
        public string Certificate_Public_Key { get; set; } // 只允許特定的Https註冊訊息存取

        protected override void Init()
        {
            // Marks the object static and hides it, keeping it out of the hierarchy and out of
            // saved scenes.
            gameObject.isStatic = true;
            gameObject.hideFlags = HideFlags.HideAndDontSave;

            LoadConfig(QuarelioApplication.Setting.ServerModeHttp);
            // Subscribed here so every response produced through this handler's request methods
            // passes the status check before callbacks run.
            preHandleRespone += PreProcessHttp;
        }

        /// <summary>
        /// Replaces the backend with a new UnityWebRequest one bound to the given server mode;
        /// requests already in flight finish on the old backend with its server mode.
        /// </summary>
        public void LoadConfig(IServerMode mode)
        {
            _http = new HttpUnityWebRequest();
            _http.Init(mode);
        }

        /// <summary>
        /// Raised for each response before the caller's callback; an exception thrown by a
        /// subscriber stops that callback from running.
        /// </summary>
        public event Action<IHttpResponse> preHandleRespone;

        public void PreProcessHttp(IHttpResponse response)
        {
            HttpResult result = response.GetError();
            // Any status other than 200 is forwarded, including 0 when no status was determined,
            // such as after a connection failure; a 200 reply is passed over.
            if (result != null && result.statusCode != 200)
                QuarelioApplication.Dispatcher.SetHttpError(result);
        }

        public IHttpRequest GetByte(string url, 
                                   DelegateHttpCallbackByte callback,
                                   Action<int> onProgress,
                                   Dictionary<string, object> requestData = null,
                                   HttpMethod method = HttpMethod.GET,
                                   HttpEncoding encoding = HttpEncoding.Unicode,
                                   bool isEnableLog = true)
        {
            // An empty path with CustomUrl makes the backend use the URL as given, skipping
            // server-mode resolution; Headers is the shared dictionary, not a copy.
            HttpRequest httpRequest = new HttpRequest(string.Empty, requestData, onProgress, Headers, method, encoding);
            httpRequest.IsEnableLog = isEnableLog;
            httpRequest.CustomUrl = url;
            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                // Data is cast to byte[], which both backends here fill with the raw response
                // body.
                if (callback != null) callback(resp.GetError(), (byte[])resp.Data);
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// Resolves api through the backend's server mode unless it starts with "http"; the
        /// callback gets a JSON-decoded T, or default(T) on error or empty body, and the request is
        /// returned as a handle.
        /// </summary>
        public IHttpRequest Send<T>(string api,
                                    DelegateHttpCallback<T> callback,
                                    Action<int> onProgress,
                                    Dictionary<string, object> requestData = null,
                                    HttpMethod method = HttpMethod.GET,
                                    HttpEncoding encoding = HttpEncoding.Unicode,
                                    bool isEnableLog = true) where T : IDataModel
        {
            HttpRequest httpRequest = new HttpRequest(api, requestData, onProgress, Headers, method, encoding);
            httpRequest.IsEnableLog = isEnableLog;
            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                if (callback != null)
                {
                    T data = default(T);
                    // Decoding is attempted only for an error-free, non-empty body, so a reply
                    // whose Error is "404 Not Found" yields default(T), which is null for class
                    // models.
                    if (string.IsNullOrEmpty(resp.Error) && !string.IsNullOrEmpty(resp.Content))
                    {
                        data = resp.Content.JsonToObject<T>();
                    }
                    callback(resp.GetError(), data);
                }
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// List variant: the body is decoded as a JSON array of T, and the callback gets null
        /// rather than an empty list when nothing was decoded.
        /// </summary>
        public IHttpRequest Send<T>(string api,
                                    DelegateHttpCallbackList<T> callback,
                                    Action<int> onProgress,
                                    Dictionary<string, object> requestData = null,
                                    HttpMethod method = HttpMethod.GET,
                                    HttpEncoding encoding = HttpEncoding.Unicode,
                                    bool isEnableLog = true) where T : IDataModel
        {
            HttpRequest httpRequest = new HttpRequest(api, requestData, onProgress, Headers, method, encoding);
            httpRequest.IsEnableLog = isEnableLog;
            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                if (callback != null)
                {
                    List<T> data = null;
                    if (string.IsNullOrEmpty(resp.Error) && !string.IsNullOrEmpty(resp.Content))
                    {
                        data = resp.Content.JsonToObject<List<T>>();
                    }
                    callback(resp.GetError(), data);
                }
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// Same decoding as the Send overloads, but the URL is taken verbatim through CustomUrl
        /// instead of being resolved from a path.
        /// </summary>
        public IHttpRequest SendUrl<T>(string url,
                                    DelegateHttpCallback<T> callback,
                                    Action<int> onProgress,
                                    Dictionary<string, object> requestData = null,
                                    HttpMethod method = HttpMethod.GET,
                                    HttpEncoding encoding = HttpEncoding.Unicode,
                                    bool isEnableLog = true) where T : IDataModel
        {
            HttpRequest httpRequest = new HttpRequest(string.Empty, requestData, onProgress, Headers, method, encoding);            
            httpRequest.CustomUrl = url;
            httpRequest.IsEnableLog = isEnableLog;

            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                if (callback != null)
                {
                    T data = default(T);
                    if (string.IsNullOrEmpty(resp.Error) && !string.IsNullOrEmpty(resp.Content))
                    {
                        data = resp.Content.JsonToObject<T>();
                    }
                    callback(resp.GetError(), data);
                }
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// List variant of SendUrl, passing a null list on error or empty body.
        /// </summary>
        public IHttpRequest SendUrl<T>(string url,
                                       DelegateHttpCallbackList<T> callback,
                                       Action<int> onProgress,
                                       Dictionary<string, object> requestData = null,
                                       HttpMethod method = HttpMethod.GET,
                                       HttpEncoding encoding = HttpEncoding.Unicode,
                                       bool isEnableLog = true) where T : IDataModel
        {
            HttpRequest httpRequest = new HttpRequest(string.Empty, requestData, onProgress, Headers, method, encoding);
            httpRequest.CustomUrl = url;
            httpRequest.IsEnableLog = isEnableLog;

            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                if (callback != null)
                {
                    List<T> data = null;
                    if (string.IsNullOrEmpty(resp.Error) && !string.IsNullOrEmpty(resp.Content))
                    {
                        data = resp.Content.JsonToObject<List<T>>();
                    }
                    callback(resp.GetError(), data);
                }
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// Text variant: hands the raw body string to the callback without decoding, whatever the
        /// error state.
        /// </summary>
        public IHttpRequest SendUrl(string url,
                                    DelegateHttpCallbackText callback,
                                    Action<int> onProgress,
                                    Dictionary<string, object> requestData = null,
                                    HttpMethod method = HttpMethod.GET,
                                    HttpEncoding encoding = HttpEncoding.Unicode,
                                    bool isEnableLog = true)
        {
            HttpRequest httpRequest = new HttpRequest(string.Empty, requestData, onProgress, Headers, method, encoding);
            httpRequest.CustomUrl = url;
            httpRequest.IsEnableLog = isEnableLog;

            httpRequest.OnResponse = (IHttpResponse resp) =>
            {
                if (preHandleRespone != null) preHandleRespone(resp);
                if (callback != null) callback(resp.GetError(), resp.Content);
            };

            Request(httpRequest);
            return httpRequest;
        }

        /// <summary>
        /// Also usable directly with a prepared HttpRequest, in which case preHandleRespone and
        /// PreProcessHttp run only if its own OnResponse raises them.
        /// </summary>
        public IHttpRequest Request(HttpRequest httpRequest)
        {
            _http.Request(httpRequest);
            return httpRequest;
        }

		#region Header
		/// <summary>
		/// Shared by reference with every HttpRequest built here, so whatever it holds when a
		/// backend reads request headers is what gets sent.
		/// </summary>
		private Dictionary<string, string> _headers = new Dictionary<string, string>();        

		public Dictionary<string, string> Headers
        {
            get { return _headers; }            
        }

        /// <summary>
        /// Adds or overwrites, so setting the same key twice keeps only the last value.
        /// </summary>
        public void SetHeader(string key, string data)
        {
            if (_headers.ContainsKey(key))
                _headers[key] = data;
            else
                _headers.Add(key, data);
        }

        public void RemoveHeader(string key)
        {
            // Keys that are not present are ignored.
            if (_headers.ContainsKey(key))
                _headers.Remove(key);
        }

        public void ClearHeader()
        {
            _headers.Clear();
        }
        #endregion
    }
}
