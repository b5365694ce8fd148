/*
 * A plain message dialog with a single "Close" button, created with or without a title; the
 * optional click callback is handed to DialogBase.
 */
namespace Quarelio.Unity.Dialog
{
    public class DialogMessage : DialogBase
    {
        /// <summary>
        /// Leaves Title unassigned, so only the message is set.
        /// </summary>
        public DialogMessage(string message, System.Action<object> onClickCallback = null) : base(onClickCallback)
        {
            Content = message;
        }

        public DialogMessage(string title, string message, System.Action<object> onClickCallback = null) : base(onClickCallback)
        {
            Title = title;
            Content = message;
        }

        protected override string GetButtonName(object btn)
        {
            return "Close";
        }
    }
}
