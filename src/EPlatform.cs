/*
 * Runtime platforms; SwipeManager picks touch or mouse input from these values.
 */
namespace Quarelio.Unity {
	public enum EPlatform {
		Standalone,
		Editor,
		iOS,
		Android,
		WebGL,
		WindowPhone
	}
}
