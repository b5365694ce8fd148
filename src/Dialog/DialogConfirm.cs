/*
 * A yes/no dialog with a title and message, whose button label is derived from the clicked
 * button's value.
 */
namespace Quarelio.Unity.Dialog
{    
    public class DialogConfirm : DialogBase
    {        
        public DialogConfirm(string title, string message, System.Action<object> onClickCallback) : base(onClickCallback)
        {
            Title = title;
            Content = message;
        }

        protected override string GetButtonName(object btn)
        {
            // The button value's text must parse as a bool: "True" gives "Yes", "False" gives
            // "No", and any other text makes bool.Parse throw.
            if (bool.Parse(btn.ToString()))
                return "Yes";
            else
                return "No";
        }
    }    
}
