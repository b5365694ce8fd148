/*
 * Mutable description of one HTTP call consumed by the backends: target as path or custom URL,
 * method, body or query fields, headers, encoding, and progress and response callbacks. Both
 * constructors enable logging and set a 120-second timeout, and neither sets RedirectLimit, which
 * stays 0 unless the caller assigns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace Quarelio.Unity.Network.Http
{
    public class HttpRequest : IHttpRequest
    {
        /// <summary>HTTP Method (GET, POST, PUT)</summary>
        public HttpMethod Method { get; set; }

        /// <summary>Send data (get params / post params)</summary>
        public IDictionary RequestData { get; set; }

        /// <summary>Http Request Header</summary>
        public IDictionary Headers { get; }

        /// <summary>HTTP Request 的傳輸等待時間</summary>
        public float TimeOut { get; set; }

        /// <summary>
        /// Relative API path resolved by the backend's server mode, or a full URL when it starts
        /// with "http"; ignored whenever CustomUrl is non-empty.
        /// </summary>
        public string Path { get; set; }

        public string CustomUrl { get; set; }

        public HttpEncoding Encoding { get; set; }

        public bool IsEnableLog { get; set; }
        
        public Action<int> OnProgress { get; set; }        

        /// <summary>If Redirected, Limit number of</summary>
        public int RedirectLimit { get; set; }

        public Action<IHttpResponse> OnResponse { get; set; }

        /// <summary>
        /// Headers is get-only and not assigned here, so requests built this way carry no headers,
        /// and Method and Encoding keep their enum defaults.
        /// </summary>
        public HttpRequest(string api, IDictionary requestData, Action<int> onProgress)
        {            
            Path = api;
            RequestData = requestData;
            OnProgress = onProgress;            
            IsEnableLog = true;
            TimeOut = 120f;
        }

        public HttpRequest(string api, IDictionary requestData, Action<int> onProgress, IDictionary headers, HttpMethod method, HttpEncoding encoding)
        {
            Path = api;
            RequestData = requestData;
            OnProgress = onProgress;
            // Stores the given dictionary itself, not a copy.
            Headers = headers;
            Method = method;            
            Encoding = encoding;
            IsEnableLog = true;
            TimeOut = 120f;
        }
    }
}
