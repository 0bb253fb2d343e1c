using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.PrismWpfApp.Core.Validation;

/// <summary>
/// Valid only when there are no errors; the given collection is kept as is, not copied.
/// </summary>
public sealed class ValidationResult
{
    public ValidationResult(IReadOnlyCollection<IMemberValidationError> errors)
    {
        Errors = errors ?? throw new ArgumentNullException(nameof(errors));
    }

    public IReadOnlyCollection<IMemberValidationError> Errors { get; }

    public bool IsValid => Errors.Count == 0;
}

internal sealed class MemberValidationError : IMemberValidationError
{
    public MemberValidationError(string memberPath, string message)
    {
        // Null member paths and messages become empty strings, so comparing and hashing never see
        // null.
        MemberPath = memberPath ?? "";
        Message = message ?? "";
    }

    public string MemberPath { get; }

    public string Message { get; }
}

/// <summary>
/// Two errors are the same when they have the same member path and message.
/// </summary>
internal sealed class MemberValidationFailureComparer : IEqualityComparer<IMemberValidationError>
{
    public static readonly MemberValidationFailureComparer Instance = new();

    public bool Equals(IMemberValidationError? x, IMemberValidationError? y)
    {
        if (ReferenceEquals(x, y)) return true;
        if (x is null || y is null) return false;
        return x.MemberPath == y.MemberPath && x.Message == y.Message;
    }

    /// <summary>
    /// Must agree with Equals: both use only the member path and message.
    /// </summary>
    public int GetHashCode(IMemberValidationError obj) => HashCode.Combine(obj.MemberPath, obj.Message);
}

public static class MemberValidationErrorExtensions
{
    /// <summary>
    /// Each member path appears once, even when a member has several errors.
    /// </summary>
    public static IReadOnlyCollection<string> GetMemberPaths(this IEnumerable<IMemberValidationError> errors)
        => errors.Select(i => i.MemberPath).Distinct().ToList();
}
