using Quarelio.Common.Injection;

namespace Quarelio.Unity.Injection {
	public interface IQuarelioServiceInjection : IInjection {
		/// <summary>
		/// Run when all service is loaded
		/// </summary>
		void OnServiceInit();
	}
}
