using System;

namespace CyroRex.Validation.Extensions
{
    public static class MemberValidationFailureExtensions
    {
        /// <summary>
        /// Converts current failure to a validation result.
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static ValidationResult ToValidationResult(this MemberValidationFailure self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            var failures = new [] { self };
            // Always invalid, since it holds exactly one failure; the message is the default
            // "Validation failed".
            var result = new ValidationResult(failures);

            return result;
        }


        public static ValidationException ToValidationException(this MemberValidationFailure self, object model)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            var result = self.ToValidationResult();
            var exception = result.ToValidationException(model);

            return exception;
        }


        /// <summary>
        /// Creates a new validation failure at a given member
        /// </summary>
        /// <param name="self"></param>
        /// <param name="index"></param>
        /// <param name="memberAccessorPrefix">
        /// An optional prefix which will be used in a format of {prefix}[{index}] where the index will be replaced by the current index in creation
        /// </param>
        /// <returns></returns>
        public static MemberValidationFailure ToItemFailure(this MemberValidationFailure self, int index, string memberAccessorPrefix = "")
        {
            // Does not check self for null.
            var memberName = Validator.CreateIndexedMemberName(index, memberAccessorPrefix);

            // Example: index 1, prefix "Lines", member "Qty" gives "Lines[1].Qty". The code is
            // passed to the constructor, so a failure with a code but no message is kept.
            return new MemberValidationFailure(memberName + "." + self.MemberName, self.Message, self.Code, self.Value);
        }
    }
}
