using Quarelio.Unity.Network.Socket;
using UnityEngine;

namespace Quarelio.Unity.Network.Sync {
	/// <summary>
	/// Serialize data type.
	/// </summary>
    public enum SerializeDataType : byte {
		/// <summary>
		/// Position.
		/// </summary>
		Postion = 0,

		/// <summary>
		/// Rotation.
		/// </summary>
		Rotation = 1,

		/// <summary>
		/// Scale.
		/// </summary>
		Scale = 2,

		/// <summary>
		/// Group.
		/// </summary>
		Group = 12,

		/// <summary>
		/// Name of the prefab.
		/// </summary>
		PrefabName = 13
    }
}
