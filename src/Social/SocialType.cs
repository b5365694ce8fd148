/*
 * Social networks, with Others and Other_1 to Other_9 as spare slots.
 */
namespace Quarelio.Unity.Social {
	public enum SocialType
	{
		Facebook,
		GooglePlus,
		Twitter,
		Others,
		Other_1,
		Other_2,
		Other_3,
		Other_4,
		Other_5,
		Other_6,
		Other_7,
		Other_8,
		Other_9
	}
}
