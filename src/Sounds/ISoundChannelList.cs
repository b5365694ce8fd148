using System.Collections.Generic;

namespace Quarelio.Unity.Sounds {
	/// <summary>
	/// Background music has a single channel, while sound effects come as a list.
	/// </summary>
	public interface ISoundChannelList {
		/// <summary>
		/// Gets the empty channel.
		/// </summary>
		/// <remarks>
		/// First, find in pool channel else create new channel
		/// </remarks>
		/// <returns>The empty channel.</returns>
		SoundChannel GetEmptyChannel ();

		/// <summary>
		/// Gets the BGM channel.
		/// </summary>
		/// <returns>The BGM channel.</returns>
		SoundChannel GetBGMChannel ();

		/// <summary>
		/// Gets all channel.
		/// </summary>
		/// <returns>The all channel.</returns>
		List<SoundChannel> GetAllChannel ();

		/// <summary>
		/// Gets the SF.
		/// </summary>
		/// <returns>The SF.</returns>
		List<SoundChannel> GetSFXChannel ();

		void SetMute (bool isMuted);

		/// <summary>
		/// One method sets either volume, chosen by isBGM.
		/// </summary>
		void ChangeVolumn (bool isBGM, float value);
	}
}
