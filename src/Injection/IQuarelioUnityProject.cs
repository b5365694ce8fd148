/*
 * Project hook that exposes the socket, shows an IDialogData dialog and supplies a button type.
 */
using Quarelio.Unity.Dialog;

namespace Quarelio.Unity.Injection {
	public interface IQuarelioUnityProject : Quarelio.Common.Injection.IInjection {
		Network.Socket.ISocket Socket { get; }
		void ShowDialog (IDialogData dialog);
		System.Type AttachUIButton ();
	}
}
