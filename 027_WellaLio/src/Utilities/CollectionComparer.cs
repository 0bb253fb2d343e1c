/*
 * Equality and ordering comparers used for hashing and sorting. Tokens are compared by their
 * registration request, so two different token objects holding matching requests count as equal.
 * Requests must have the same runtime type, then their Data is compared: receipt requests and
 * location requests each use a static Equals on their data type. Two other comparers go by object
 * identity only. A string comparer can reverse its result on request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Assertions;
using CommunityToolkit.Diagnostics;
using WellaLio;
using WellaLio.Core.Data;

namespace Utilities;

/// <summary>
/// Hashes a token through its request with the same comparer Equals uses, which keeps equal tokens
/// in the same hash bucket.
/// </summary>
internal sealed class RegisterControlTokenComparer : IEqualityComparer<IRegisterControlToken>
{
    public static RegisterControlTokenComparer Instance { get; } = new();
    public bool Equals(IRegisterControlToken? x, IRegisterControlToken? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null)
        {
            return false;
        }

        return RegistrationRequestComparer.Instance.Equals(x.Request, y.Request);
    }
    public int GetHashCode(IRegisterControlToken? obj)
    {
        if (obj == null)
        {
            return 0;
        }

        return RegistrationRequestComparer.Instance.GetHashCode(obj.Request);
    }
}
/// <summary>
/// Ignores any Equals override on T0; RuntimeHelpers.GetHashCode gives the identity hash, which
/// matches ReferenceEquals.
/// </summary>
internal sealed class IdentityComparer<T0> : IEqualityComparer<T0>
{
    public static IdentityComparer<T0> Instance { get; } = new();
    public bool Equals(T0? x, T0? y) =>
            ReferenceEquals(x, y);
    public int GetHashCode([DisallowNull] T0 obj) => RuntimeHelpers.GetHashCode(obj!);
}
internal sealed class ReferenceComparer : IEqualityComparer, IEqualityComparer<object>
{
    public static ReferenceComparer Instance { get; } = new();
    /// <summary>
    /// Both parameters are typed object, so == here is reference equality rather than a
    /// user-defined operator.
    /// </summary>
    public bool Equals(object? x, object? y)
        => x == y;
    public int GetHashCode(object? obj)
        => RuntimeHelpers.GetHashCode(obj!);
}
internal sealed class RegistrationRequestComparer : IEqualityComparer<RegistrationRequest>
{
    public static RegistrationRequestComparer Instance { get; } = new();
    /// <summary>
    /// Requests of any type other than receipt or location are equal only when they are the same
    /// reference.
    /// </summary>
    public bool Equals(RegistrationRequest? x, RegistrationRequest? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x == null || y == null || x.GetType() != y.GetType())
        {
            return false;
        }

        if (x is ReceiptRegistrationRequest aRrr && y is ReceiptRegistrationRequest bRrr)
        {
            return Equals(aRrr, bRrr);
        }

        if (x is LocationRegistrationRequest aLrr && y is LocationRegistrationRequest bLrr)
        {
            return Equals(aLrr, bLrr);
        }

        return false;
    }
    private bool Equals(ReceiptRegistrationRequest? x, ReceiptRegistrationRequest? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        return x != null && y != null && ReceiptRegistrationRequestReceipt.Equals(x.Data, y.Data);
    }
    private bool Equals(LocationRegistrationRequest? x, LocationRegistrationRequest? y)
    {
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        return x != null && y != null && LocationRegistrationRequestLocation.Equals(x.Data, y.Data);
    }
    /// <summary>
    /// Hashes only Data, so requests whose data match land together; a null Data hashes to 0. Any
    /// other request type throws.
    /// </summary>
    public int GetHashCode(RegistrationRequest? obj)
    {
        if (obj == null)
        {
            return 0;
        }

        if (obj is ReceiptRegistrationRequest rrr)
        {
            return GetHashCode(rrr);
        }

        if (obj is LocationRegistrationRequest lrr)
        {
            return GetHashCode(lrr);
        }

        throw new ArgumentException(Diagnostic.SourceUnreachable, nameof(obj));
    }
    private int GetHashCode(ReceiptRegistrationRequest? obj) => obj?.Data?.GetHashCode() ?? 0;
    private int GetHashCode(LocationRegistrationRequest? obj) => obj?.Data?.GetHashCode() ?? 0;
}
internal class OrderedStringComparer : IComparer<string?>
{
    private readonly StringComparer stringComparer;
    private readonly bool reverse;
    /// <summary>
    /// Order.Ascending keeps the string comparer's sign, and any other Order value negates it. For
    /// example, ordinal "a" vs "b" gives a negative result, which becomes positive, so "b" sorts
    /// first.
    /// </summary>
    public OrderedStringComparer(StringComparer stringComparer, Order order)
    {
        this.stringComparer = stringComparer;
        reverse = order == Order.Ascending;
    }
    public int Compare(string? x, string? y)
    {
        int result = stringComparer.Compare(x, y);

        return reverse
            ? result
            : -result;
    }
}
