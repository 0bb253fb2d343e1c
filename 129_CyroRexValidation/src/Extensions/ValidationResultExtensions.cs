/*
 * Converts a result to an exception through ValidationException.Create, which takes the exception
 * message from the result.
 */
namespace CyroRex.Validation.Extensions
{
    public static class ValidationResultExtensions
    {
        public static ValidationException ToValidationException(this ValidationResult result, object model)
        {
            return ValidationException.Create(result, model);
        }
    }
}
