/*
 * Holds proxy settings for the expose connection, compares them by value and turns them into a
 * System.Net.WebProxy. Equality and hashing treat the bypass list as an unordered collection of
 * ordinal strings in which duplicates still count. Both sort the list before combining, so lists
 * that compare equal also hash alike. Copying duplicates the bypass array.
 */
using System;
using System.Linq;
using WellaLio.API.Configuration;
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.Expose;

public sealed class ExposeProxyOptions : IDeepCloneable<ExposeProxyOptions>, IDeepCloneable, IEquatable<ExposeProxyOptions>
{
    public ExposeProxyOptions()
    {
    }

    public ExposeProxyOptions(ExposeProxyOptions options)
    {
        // Throws on a null source instead of leaving the fields at their defaults.
        Guard.IsNotNull(options);

        IsEnabled = options.IsEnabled;
        Address = options.Address;
        BypassProxyOnLocal = options.BypassProxyOnLocal;
        BypassList = options.BypassList?.ToArray();
    }

    public bool IsEnabled { get; set; }
    public Uri Address { get; set; }
    public bool BypassProxyOnLocal { get; set; }
    public string[] BypassList { get; set; }
    
    public override int GetHashCode()
    {
        var hashCode = new HashCode();
        hashCode.Add(IsEnabled);
        hashCode.Add(Address);
        hashCode.Add(BypassProxyOnLocal);
        // A null list adds 0 and an empty list adds the hash of an empty HashCode; Equals also
        // keeps null and empty apart.
        hashCode.Add(GetHashCodeOfBypassList(BypassList));
        return hashCode.ToHashCode();
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as ExposeProxyOptions);
    }
    
    public bool Equals(ExposeProxyOptions other)
    {
        return Equals(this, other);
    }
    
    public static bool Equals(ExposeProxyOptions left, ExposeProxyOptions right)
    {
        if (ReferenceEquals(left, right))
        {
            return true;
        }

        if (left is null || right is null)
        {
            return false;
        }

        // Address uses Uri equality, so two null addresses match.
        return left.IsEnabled == right.IsEnabled
               && left.Address == right.Address
               && left.BypassProxyOnLocal == right.BypassProxyOnLocal
               && EqualsBypassList(left.BypassList, right.BypassList);
    }


    static int GetHashCodeOfBypassList(string[] list)
    {
        if (list is null)
        {
            return 0;
        }

        var hashCode = new HashCode();

        // Sorting first makes ["b","a"] and ["a","b"] hash the same, in line with
        // EqualsBypassList.
        foreach (string item in list.OrderBy(i => i, StringComparer.Ordinal))
        {
            hashCode.Add(item, StringComparer.Ordinal);
        }

        return hashCode.ToHashCode();
    }

    static bool EqualsBypassList(string[] left, string[] right)
    {
        if (left == right)
        {
            return true;
        }

        // The lengths must match before sorting. Duplicates count, so ["a","a","b"] differs from
        // ["a","b","b"].
        if (left is null || right is null || left.Length != right.Length)
        {
            return false;
        }

        return left.OrderBy(i => i, StringComparer.Ordinal).SequenceEqual(right.OrderBy(i => i, StringComparer.Ordinal));
    }

    public System.Net.WebProxy ToWebProxy()
    {
        // A disabled proxy yields null rather than a WebProxy.
        if (IsEnabled is not true)
        {
            return null;
        }
        else
        {
            // The proxy gets no credentials from these options.
            System.Net.ICredentials credentials = null;
            return new System.Net.WebProxy(Address, BypassProxyOnLocal, BypassList, credentials);
        }
    }

    public ExposeProxyOptions DeepClone()
    {
        return new ExposeProxyOptions(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
