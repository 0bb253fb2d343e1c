#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="RawMetaValue"/> utility class.
/// </summary>
public static class RawMetaValueExtensions
{
  #region Static methods

  /// <summary>
  ///   Converts the given <paramref name="self"/> value to the
  ///   <typeparamref name="T"/> enumeration value (case-sensitive).
  /// </summary>
  public static T ToEnum<T>(this RawMetaValue self)
    where T : struct, Enum
  {
    // Delegates with ignoreCase false, so "Red" and "red" are treated as different names.
    return self.ToEnum<T>(false);
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> value to the
  ///   <typeparamref name="T"/> enumeration value.
  /// </summary>
  /// <exception cref="InvalidOperationException">
  ///   Value is NULL.
  /// </exception>
  public static T ToEnum<T>(this RawMetaValue self, bool ignoreCase)
    where T : struct, Enum
  {
    Guard.IsNotNull(self);

    // ToNotNullString throws for a stored NULL, and Enum.Parse throws for a name or number that
    // does not match the enum.
    return (T)Enum.Parse(typeof(T), self.ToNotNullString(), ignoreCase);
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> value to the
  ///   <typeparamref name="T"/> enumeration value, or returns NULL when
  ///   the value is NULL or empty.
  /// </summary>
  public static T? ToEnumOrNull<T>(this RawMetaValue self)
    where T : struct, Enum
  {
    Guard.IsNotNull(self);

    // Reading through the invariant culture keeps the parsed text culture-independent; a NULL
    // value maps to null before parsing.
    string? value = self.IsNull ? null : self.ToInvariantString();

    // Both a NULL and an empty string yield null instead of letting Enum.Parse throw on empty
    // input.
    if (string.IsNullOrEmpty(value))
    {
      return null;
    }

    return (T)Enum.Parse(typeof(T), value);
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> value to a <see cref="Uri"/> instance.
  /// </summary>
  /// <exception cref="InvalidOperationException">
  ///   Value is NULL.
  /// </exception>
  [return: NotNull]
  public static Uri ToUri(
    this RawMetaValue self,
    UriKind kind = UriKind.RelativeOrAbsolute
  )
  {
    Guard.IsNotNull(self);

    // RelativeOrAbsolute by default accepts both "a/b" and absolute forms; invalid text makes the
    // Uri constructor throw.
    return new Uri(self.ToNotNullString(), kind);
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> value to a <see cref="Uri"/> instance,
  ///   or returns NULL when the value is NULL.
  /// </summary>
  public static Uri? ToUriOrNull(
    this RawMetaValue self,
    UriKind kind = UriKind.RelativeOrAbsolute
  )
  {
    Guard.IsNotNull(self);

    string? value = self.ToString();

    // Only a null string returns null; an empty string still goes to the Uri constructor.
    if (value is null)
    {
      return null;
    }

    return new Uri(value, kind);
  }

  #endregion
}
