/*
 * An object that validates itself against a ValidationContext and returns a ValidationResult.
 */
namespace WellaLio.Core.Validation
{
    public interface IValidatableObject
    {
        ValidationResult Validate(ValidationContext context);
    }
}
