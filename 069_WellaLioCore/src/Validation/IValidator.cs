/*
 * Untyped validator that checks any object, either whole or by property name.
 */
namespace WellaLio.Core.Validation
{
    public interface IValidator
    {
        ValidationResult Validate(object model);

        ValidationResult Validate(object model, string propertyName);
    }
}
