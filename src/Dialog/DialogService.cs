using System.Collections.Generic;

namespace Quarelio.Unity.Dialog
{
    /// <summary>
    /// Shows one dialog at a time; the others wait in a queue and come out by Priority, highest
    /// first, first come first out on ties.
    /// </summary>
    public class DialogService
    {
        public static readonly DialogService Instance = new DialogService();

        private readonly List<IDialogData> queue = new List<IDialogData>();

        public IDialogData CurrentDialog { get; private set; }

        public void ShowDialog(IDialogData dialog)
        {
            dialog.IsInQueue = true;
            queue.Add(dialog);
            if (CurrentDialog == null)
                ShowNext();
        }

        public void ShowConfirmDialog(string title, string content, System.Action<object> onClickCallback)
        {
            ShowDialog(new DialogConfirm(title, content, onClickCallback));
        }

        private void ShowNext()
        {
            if (queue.Count == 0)
                return;

            var dialog = queue[0];
            foreach (var item in queue)
                if (item.Priority > dialog.Priority)
                    dialog = item;
            queue.Remove(dialog);
            dialog.IsInQueue = false;
            CurrentDialog = dialog;

            // The game calls OnDestroy when its window closes: run the dialog's own callback,
            // then move on to the next dialog.
            var onDestroy = dialog.OnDestroy;
            dialog.OnDestroy = () =>
            {
                dialog.OnDestroy = onDestroy;
                if (onDestroy != null) onDestroy();
                if (CurrentDialog == dialog)
                {
                    CurrentDialog = null;
                    ShowNext();
                }
            };
            dialog.ShowDialog();
        }
    }
}
