using System;
using Quarelio.Unity.Network.Http;

namespace Quarelio.Unity
{
    /// <summary>
    /// Hands the library's app-wide events to the game.
    /// </summary>
    public class QuarelioDispatcher
    {
        /// <summary>
        /// Raised with each HTTP error that HttpHandler reports.
        /// </summary>
        public event Action<HttpResult> OnHttpError;

        public void SetHttpError(HttpResult result)
        {
            OnHttpError?.Invoke(result);
        }
    }
}
