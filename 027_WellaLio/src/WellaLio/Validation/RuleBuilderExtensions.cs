using System.Globalization;
using FluentValidation;

namespace WellaLio.Validation;

/// <summary>
/// Rules of the configuration validators that FluentValidation does not have.
/// </summary>
public static class RuleBuilderExtensions
{
    /// <summary>
    /// The value must name a culture that CultureInfo.GetCultureInfo accepts.
    /// </summary>
    public static IRuleBuilderOptions<T, string?> IsCultureInfoName<T>(this IRuleBuilder<T, string?> ruleBuilder) =>
        ruleBuilder.Must(static name => name is not null && IsCultureName(name))
            .WithMessage("'{PropertyName}' is not a known culture name.");

    /// <summary>
    /// The value must name a serial port the storage is reached at, such as "COM3" on Windows or
    /// "/dev/ttyUSB0" on Linux.
    /// </summary>
    public static IRuleBuilderOptions<T, string?> IsStorageLocation<T>(this IRuleBuilder<T, string?> ruleBuilder) =>
        ruleBuilder.Must(static name => name is not null
                && (System.Text.RegularExpressions.Regex.IsMatch(name, "^COM[1-9][0-9]*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase)
                    || name.StartsWith("/dev/", StringComparison.Ordinal) && name.Length > "/dev/".Length))
            .WithMessage("'{PropertyName}' is not a serial port name.");

    public static IRuleBuilderOptions<T, int?> IsTimeout<T>(this IRuleBuilder<T, int?> ruleBuilder) =>
        ruleBuilder.Must(static value => value is null || WellaLio.Core.Helpers.TimeoutHelper.IsTimeout(value.Value))
            .WithMessage("'{PropertyName}' is not a timeout in milliseconds.");

    public static IRuleBuilderOptions<T, int?> IsPort<T>(this IRuleBuilder<T, int?> ruleBuilder) =>
        ruleBuilder.Must(static value => value is null || WellaLio.Core.Helpers.ValidationHelper.IsPort(value.Value))
            .WithMessage("'{PropertyName}' is not a port number.");

    public static IRuleBuilderOptions<T, string?> IsHostName<T>(this IRuleBuilder<T, string?> ruleBuilder) =>
        ruleBuilder.Must(static name => WellaLio.Core.Helpers.ValidationHelper.IsHostName(name!))
            .WithMessage("'{PropertyName}' is not a host name.");

    /// <summary>
    /// The value must be present; the failure names the member the expression selects.
    /// </summary>
    public static IRuleBuilderOptions<T, TProperty> NotNull<T, TProperty>(this IRuleBuilder<T, TProperty> ruleBuilder,
        System.Linq.Expressions.Expression<Func<T, TProperty>> member) =>
        DefaultValidatorExtensions.NotNull(ruleBuilder)
            .WithName(member.Body is System.Linq.Expressions.MemberExpression body ? body.Member.Name : member.ToString());

    private static bool IsCultureName(string name)
    {
        try
        {
            CultureInfo.GetCultureInfo(name);
            return true;
        }
        catch (CultureNotFoundException)
        {
            return false;
        }
    }
}
