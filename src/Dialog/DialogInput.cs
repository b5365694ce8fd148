/*
 * A text-input dialog carrying a title, a label and a default value; the typed text lives in the
 * Input binding and is checked against MinLength.
 */
namespace Quarelio.Unity.Dialog
{
    public class DialogInput : DialogBase
    {
        public DataBind<string> Input = new DataBind<string>();

        public string Label;

        public string DefaultValue;

        public int MinLength = 0;

        public DialogInput(string title, string label, string defaltValue, System.Action<object> onClickCallback = null) : base(onClickCallback)
        {
            Title = title;
            Label = label;
            DefaultValue = defaltValue;
        }

        protected override string GetButtonName(object btn)
        {
            return "Done";
        }

        #region Abstract
        public override bool IsValidation()
        {
            // Passes when the bound text has at least MinLength characters: with MinLength 3, "ab"
            // fails and "abc" passes, while the default of 0 accepts empty text.
            return Input.Value.Length >= MinLength;
        }
        #endregion
    }
}
