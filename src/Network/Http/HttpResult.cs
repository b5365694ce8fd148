/*
 * Plain carrier handed to callbacks and the dispatcher: error text, status code, response headers,
 * and in origin the response body text, as filled by HttpResponse.GetError.
 */
using System.Collections.Generic;

namespace Quarelio.Unity.Network.Http
{
    public class HttpResult
    {
        public string error;
        public int statusCode;
        public string origin;
        public Dictionary<string, string> responseHeader;

        public HttpResult(string _origin, string _error, int _statusCode, Dictionary<string, string> _headers)
        {
            origin = _origin;
            error = _error;
            statusCode = _statusCode;
            responseHeader = _headers;
        }
    }
}
