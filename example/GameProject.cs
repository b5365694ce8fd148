using System;
using System.Linq;
using Quarelio.Unity.Dialog;
using Quarelio.Unity.Injection;
using Quarelio.Unity.Network.Socket;

namespace Game
{
    /// <summary>
    /// The game's project services: its dialog window prints the dialog; it has no socket and no button type of its own.
    /// </summary>
    public class GameProject : IQuarelioUnityProject
    {
        /// <summary>
        /// The dialog the window shows now (the player answers it through ButtonClick, then OnDestroy closes it).
        /// </summary>
        public static IDialogData LastShown { get; private set; }

        public ISocket Socket
        {
            get { return null; }
        }

        public void ShowDialog(IDialogData dialog)
        {
            LastShown = dialog;
            // A confirmation has the buttons true and false; the other dialogs have one button.
            var buttons = dialog is DialogConfirm ? new object[] { true, false } : new object[] { true };
            var names = buttons.Select(button => "[" + dialog.ButtonName(button) + "]");
            Console.WriteLine("Dialog: " + dialog.Title + " | " + dialog.Content + " " + string.Join(" ", names));
        }

        public Type AttachUIButton()
        {
            return null;
        }
    }
}
