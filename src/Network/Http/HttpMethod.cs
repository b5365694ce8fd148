namespace Quarelio.Unity.Network.Http {

    /// <summary>
    /// Http method.
    /// </summary>
    public enum HttpMethod {

		/// <summary>
		/// The GET.
		/// </summary>
		GET,

        /// <summary>
        /// The POST.
        /// </summary>
        POST,

        /// <summary>
        /// The PUT.
        /// </summary>
        PUT,

        /// <summary>
        /// The DELETE.
        /// </summary>
        DELETE,

		/// <summary>
		/// The POST with raw data.
		/// </summary>
		POST_RAW
    }
}
