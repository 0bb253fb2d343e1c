/*
 * Text value for an organization unit name that adds a length rule of 1 to 1024 characters on top
 * of the base text type, with implicit conversions to and from string.
 */
using System;
using JetBrains.Annotations;

namespace WellaLio;

/// <summary>
/// Názov organizačnej zložky prevádzky
/// </summary>
public sealed class IdentityOrganizationUnitName : WellaLio.Core.Data.Text
{
    /// <summary>
    /// Minimálny povolený počet znakov textu.
    /// </summary>
    public const short MinLength = 1;

    /// <summary>
    /// Maximálny povolený počet znakov textu.
    /// </summary>
    public const short MaxLength = 1024;


    public IdentityOrganizationUnitName(string name) : base(name)
    {
        // The base constructor always runs before this body, so this length rule is applied after
        // the base has received the string, and a failure throws ArgumentException.
        ThrowIfInvalid(name);
    }

    private static void ThrowIfInvalid(string s)
    {
        if (IsValid(s) == false) throw new ArgumentException("", "value");
    }

    [JetBrains.Annotations.Pure]
    [ContractAnnotation("value:null => false")]
    public static bool IsValid(string value)
    {
        if (value == null) return false;

        if (value.Length < MinLength) return false;

        if (value.Length > MaxLength) return false;

        return true;
    }


    [JetBrains.Annotations.Pure]
    public static implicit operator IdentityOrganizationUnitName(string name)
    {
        // Null converts to null rather than throwing, while a string outside the length rule
        // throws from the constructor.
        if (name == null) return null;

        return new(name);
    }


    [JetBrains.Annotations.Pure]
    public static implicit operator string(IdentityOrganizationUnitName name)
    {
        return name?.Value;
    }
}
