/*
 * Cuts a string to at most maxLength characters, and null or empty input is returned unchanged;
 * for example, "abcdef" with 3 gives "abc".
 */
#pragma warning disable IDE0130

// ReSharper disable once CheckNamespace
namespace System;

public static class WellaLioApiSharedStringExtensions
{
    public static string? Truncate(this string? value, int maxLength)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        if (value.Length > maxLength)
        {
            return value.Substring(0, maxLength);
        }

        return value;
    }
}

#pragma warning restore IDE0130
