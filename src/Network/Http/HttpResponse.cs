/*
 * Result of one HTTP call as produced by the backends: body as text and bytes, error text, status
 * code, response headers and the originating request.
 */
using System.Collections.Generic;

namespace Quarelio.Unity.Network.Http
{
    public class HttpResponse : IHttpResponse
    {
        public object Data { get; set; }

        public string Error { get; set; }

        public string Content { get; set; }        

        /// <summary>
        /// Not set by the constructor; each backend assigns it afterwards, and 0 remains when none
        /// is determined.
        /// </summary>
        public int Status { get; set; }

        public IHttpRequest Origin { get; set; }        

        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Builds a new HttpResult on every call, carrying the body text in its origin field.
        /// </summary>
        public HttpResult GetError()
        {
            return new HttpResult(Content, Error, Status, Headers);
        }

        public HttpResponse(IHttpRequest origin, string text, string error, object data, Dictionary<string, string> headers)
        {
            Origin = origin;
            Content = text;
            Error = error;
            Data = data;
            Headers = headers;
        }    
    }
}
