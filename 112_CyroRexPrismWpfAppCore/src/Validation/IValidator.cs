namespace CyroRex.PrismWpfApp.Core.Validation;

/// <summary>
/// Validates a view model as a whole or one of its members.
/// </summary>
public interface IValidator
{
    /// <summary>
    /// A null or empty member name validates the whole model.
    /// </summary>
    ValidationResult Validate(object model, string? memberName = null);
}
