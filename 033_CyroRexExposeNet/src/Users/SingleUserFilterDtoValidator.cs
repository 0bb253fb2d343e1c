using FluentValidation;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// Represents a validator for a <see cref="SingleUserFilterDto" />.
/// </summary>
public sealed class SingleUserFilterDtoValidator
    : AbstractValidator<SingleUserFilterDto>
{
    /// <summary>
    /// The shared instance of this <see cref="SingleUserFilterDtoValidator" />.
    /// </summary>
    public static readonly SingleUserFilterDtoValidator Instance = new();

    /// <inheritdoc cref="SingleUserFilterDtoValidator" />
    public SingleUserFilterDtoValidator() { }
}
