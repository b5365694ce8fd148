/*
 * Dialog description with title, content, callbacks, priority and queue flags; ButtonName turns an
 * object into a string.
 */
using System;

namespace Quarelio.Unity.Dialog {
	public interface IDialogData {
		string Title { get; set; }
		string Content { get; set; }
		Action<object> ButtonClick { get; set; }
		Func<object, string> ButtonName { get; set; }
		int Priority { get; set; }
		Action OnDestroy { get; set; }
		Action OnBack { get; set; }
		bool IsInQueue { get; set; }
		bool IsRequired { get; set; }
		Func<bool> IsValid { get; set; }

		void ShowDialog();
	}
}
