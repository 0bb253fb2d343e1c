/*
 * Classifies a dialog ButtonResult as positive or not. OK, Yes and Retry count as positive, and
 * None, Cancel, No, Abort and Ignore do not.
 */
using System;

namespace Prism.Services.Dialogs
{
    public static partial class ButtonResultExtensions
    {
        public static bool IsPositive(this ButtonResult self)
        {
            switch (self)
            {
                case ButtonResult.None:
                case ButtonResult.Cancel:
                case ButtonResult.No:
                case ButtonResult.Abort:
                case ButtonResult.Ignore:
                    return false;

                case ButtonResult.OK:
                case ButtonResult.Yes:
                case ButtonResult.Retry:
                    return true;

                // A value outside the listed members, such as an integer cast to ButtonResult,
                // throws instead of counting as false.
                default:
                    throw new NotImplementedException("Unknown button result.");
            }
        }
    }
}
