/*
 * String keys under which the dialog parameter helpers store and read each value; a setter and its
 * matching getter must share one constant.
 */
namespace CyroRex.PrismWpfApp.Modules.Interactivity.Resources
{
    internal static class DialogParametersKeyNames
    {
        public const string Options = "Options";
        public const string IsPassword = "IsPassword";
        public const string PromptValue = "PromptValue";
        public const string NumericPromptValue = "NumericPromptValue";
        public const string SelectedOption = "SelectedOption";
        public const string SelectedOptions = "SelectedOptions";
    }
}
