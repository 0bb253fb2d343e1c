/*
 * Contract for models that validate themselves and return a result.
 */
namespace CyroRex.Validation
{
    public interface IValidatableObject
    {
        ValidationResult Validate(ValidationContext context);
    }
}
