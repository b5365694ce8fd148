namespace Quarelio.Unity.Network.Sync {
	/// <summary>
	/// Network peer.
	/// </summary>
	public enum QuarelioPeerEvent : byte {
		/// <summary>
		/// Values start at 1, so the default value 0 names no event.
		/// </summary>
		Instantiation = 1,
		DestroyObject = 2,
		SerializeData = 3
	}
}
