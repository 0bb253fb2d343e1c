using System.Text.RegularExpressions;
using FluentValidation;

namespace CyroRex.Expose.Net;

/// <summary>
/// Rule that a string holds hexadecimal digits only (either case).
/// </summary>
public static class HexStringValidatorExtensions
{
    private static readonly Regex HexRegex = new("^[0-9a-fA-F]*$", RegexOptions.Compiled);

    public static IRuleBuilderOptions<T, string> HexString<T>(this IRuleBuilder<T, string> ruleBuilder) =>
        ruleBuilder.Must(value => value is null || HexRegex.IsMatch(value))
            .WithMessage("'{PropertyName}' must contain hexadecimal digits only.");
}
