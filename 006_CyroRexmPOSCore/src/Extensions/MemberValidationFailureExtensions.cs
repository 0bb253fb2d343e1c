/*
 * Sets a validation failure's Code to the integer value of a ValidationConstraints member, written
 * as decimal text rather than the member name.
 */
using CyroRex.mPOS.Core.Validation;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Extensions
{
    internal static class MemberValidationFailureExtensions
    {
        public static void SetCode(this MemberValidationFailure self, ValidationConstraints constraint)
        {
            var code = (int)constraint;
            self.Code = code.ToString();
        }
    }
}
