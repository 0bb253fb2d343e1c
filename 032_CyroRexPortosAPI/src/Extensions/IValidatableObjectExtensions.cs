/*
 * Runs an object's own IValidatableObject.Validate with a fresh ValidationContext built from the
 * object alone, with no service provider or items.
 */
using System.ComponentModel.DataAnnotations;

namespace CyroRex.Portos.API.Extensions
{
    internal static class IValidatableObjectExtensions
    {
        public static System.Collections.Generic.IEnumerable<ValidationResult> Validate(this IValidatableObject self)
        {
            var validationContext = new ValidationContext(self);
            return self.Validate(validationContext);
        }
    }
}
