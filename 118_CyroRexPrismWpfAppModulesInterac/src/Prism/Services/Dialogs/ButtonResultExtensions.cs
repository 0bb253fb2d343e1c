using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Converts Prism dialog results into the three confirmation choices the dialogs in this module
    /// expose.
    /// </summary>
    static partial class ButtonResultExtensions
    {
        /// <summary>
        /// Maps instances from <see cref="ButtonResult"/> to <see cref="ConfirmationButtons"/>.
        /// </summary>
        public static ConfirmationButtons ToConfirmationButton(this ButtonResult self)
            => self switch
            {
                ButtonResult.OK or ButtonResult.Yes => ConfirmationButtons.Positive,
                ButtonResult.No => ConfirmationButtons.Negative,
                ButtonResult.Cancel or ButtonResult.Abort or ButtonResult.None => ConfirmationButtons.Cancel,
                _ => throw new NotImplementedException($"No associated {nameof(ConfirmationButtons)} value for {nameof(ButtonResult)} '{self}'."),
            };
    }
}
