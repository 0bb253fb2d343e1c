/*
 * Flattens three kinds of validation exception (WellaLio, FluentValidation and DataAnnotations)
 * into a dictionary from member path to error messages, with ordinal key comparison. An optional
 * propertyName is prefixed to each member name, so errors of a nested object can be reported under
 * its parent.
 */
using System.ComponentModel.DataAnnotations;
using FluentValidation;
using FluentValidation.Results;
using WellaLio.Validation;
namespace WellaLio.API;

public static class WellaLioValidationValidationResultExtensions
{
    /// <summary>
    /// Prevedie ValidationException na slovník Key = Member, Value = Errors.
    /// </summary>
    public static IDictionary<string, string[]> ToDictionary(this WellaLio.Validation.ValidationException exception, string propertyName = "")
    {
        if (exception == null)
        {
            throw new ArgumentNullException(nameof(exception));
        }

        var dictionary = new Dictionary<string, string[]>(StringComparer.Ordinal);

        // Errors are grouped by member name, so each key is added once and holds all of that
        // member's messages in their original order.
        foreach (var group in exception.ValidationResult.Errors.GroupBy(i => i.MemberName))
        {
            var memberName = GetMemberPath(group.Key, propertyName);
            var errors = group
                .Select(i => i.Message)
                .ToArray();

            dictionary.Add(memberName, errors);
        }

        return dictionary;
    }

    /// <summary>
    /// Prevedie FluentValidation.ValidationException na slovník Key = Member, Value = Errors.
    /// </summary>
    public static IDictionary<string, string[]> ToDictionary(this FluentValidation.ValidationException exception, string propertyName = "")
    {
        if (exception == null)
        {
            throw new ArgumentNullException(nameof(exception));
        }

        var dictionary = new Dictionary<string, string[]>(StringComparer.Ordinal);

        // This uses the same grouping as above, keyed by FluentValidation's PropertyName and
        // taking ErrorMessage.
        foreach (var group in exception.Errors.GroupBy(i => i.PropertyName))
        {
            var memberName = GetMemberPath(group.Key, propertyName);
            var errors = group
                .Select(i => i.ErrorMessage)
                .ToArray();

            dictionary.Add(memberName, errors);
        }

        return dictionary;
    }

    /// <summary>
    /// Prevedie ValidationException na slovník Key = Member, Value = Errors.
    /// </summary>
    public static IDictionary<string, string[]> ToDictionary(this global::System.ComponentModel.DataAnnotations.ValidationException exception, string propertyName = "")
    {
        if (exception == null)
        {
            throw new ArgumentNullException(nameof(exception));
        }

        var dictionary = new Dictionary<string, string[]>(StringComparer.Ordinal);

        // A DataAnnotations exception carries one message, which is repeated under each member
        // name, and with no member names the dictionary stays empty.
        foreach (var memberName in exception.ValidationResult.MemberNames)
        {
            var fullName = GetMemberPath(memberName, propertyName);
            dictionary.Add(fullName, new[] { exception.Message });
        }

        return dictionary;
    }

    /// <summary>
    /// Example: member "Amount" with parent "payments[0]" gives "payments[0].Amount", while a null
    /// or empty parent returns the member name unchanged.
    /// </summary>
    private static string GetMemberPath(string memberName, string parentMemberName = null)
    {
        if (string.IsNullOrEmpty(parentMemberName))
        {
            return memberName;
        }

        return string.Concat(parentMemberName, ".", memberName);
    }
}
