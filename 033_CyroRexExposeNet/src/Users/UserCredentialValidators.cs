using FluentValidation;
using FluentValidation.Validators;

namespace CyroRex.Expose.Net.Users;

/// <summary>
/// An access key is a non-empty string of visible characters without spaces, of the given length.
/// </summary>
public sealed class UserAccessKeyValidator<T> : PropertyValidator<T, string?>
{
    private readonly int _minLength;
    private readonly int _maxLength;

    public UserAccessKeyValidator(int minLength, int maxLength)
    {
        _minLength = minLength;
        _maxLength = maxLength;
    }

    public override bool IsValid(ValidationContext<T> context, string? value) =>
        value is not null && value.Length >= _minLength && value.Length <= _maxLength && value.All(c => c > ' ' && c < 127);

    public override string Name => "UserAccessKeyValidator";

    protected override string GetDefaultMessageTemplate(string errorCode) =>
        $"Access key must be {_minLength} to {_maxLength} visible characters without spaces.";
}

/// <summary>
/// A password is a non-empty string of the given length that is not only white space.
/// </summary>
public sealed class UserPasswordValidator<T> : PropertyValidator<T, string?>
{
    private readonly int _minLength;
    private readonly int _maxLength;

    public UserPasswordValidator(int minLength, int maxLength)
    {
        _minLength = minLength;
        _maxLength = maxLength;
    }

    public override bool IsValid(ValidationContext<T> context, string? value) =>
        !string.IsNullOrWhiteSpace(value) && value.Length >= _minLength && value.Length <= _maxLength;

    public override string Name => "UserPasswordValidator";

    protected override string GetDefaultMessageTemplate(string errorCode) =>
        $"Password must be {_minLength} to {_maxLength} characters long.";
}
