namespace Quarelio.Unity.Network.Http {

	/// <summary>
	/// Http encoding.
	/// </summary>
	public enum HttpEncoding {
		/// <summary>
		/// Unicode is 0, so it is the default value.
		/// </summary>
		Unicode = 0,
		UTF8 = 1
	}
}
