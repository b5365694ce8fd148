/*
 * Asset value kinds: scalar types run from zero, and Unity object types start at 20.
 */
namespace Quarelio.Unity {
	public enum AssetDataType : int {
		String,
		Int32,
		Float,
		Boolean,
		Byte,
		Double,
		Decimal,
		Int16,
		Int64,
		UInt16,
		UInt32,
		UInt64,
		Object = 20,
		Vector2,
		Vector3,
		Color,
		Prefab,
		Sprite,
		Texture
	}
}
