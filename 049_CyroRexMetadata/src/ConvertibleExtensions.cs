#nullable enable
using System;
using System.Globalization;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IConvertible"/> utility class.
/// </summary>
public static class ConvertibleExtensions
{
  #region Static methods

  /// <summary>
  ///   Converts the given <paramref name="self"/> <see cref="IConvertible"/>
  ///   value to its <see cref="string"/> equivalent representation.
  /// </summary>
  /// <remarks>
  ///   This helper method helps to avoid CA1062 code analysis warning
  ///   produced when using methods that could return a NULL result.
  ///   A value could be converted to NULL if it was stored as NULL
  ///   value or its type failed to provide a correct string
  ///   representation.
  /// </remarks>
  /// <exception cref="InvalidOperationException">
  ///   Value is NULL.
  /// </exception>
  /// <seealso cref="ToNotNullInvariantString(IConvertible)"/>
  public static string ToNotNullString(
    this IConvertible self,
    IFormatProvider? provider = null
  )
  {
    // Reject a null receiver up front so callers get an argument exception rather than a null
    // reference failure inside ToString.
    Guard.IsNotNull(self);

    // If we call directly ToString(), some objects could return NULL,
    // hence we can't add NotNullIfNotNullAttribute in the argument.
    string? valueString = self.ToString(provider);

    // An IConvertible implementation may return null from ToString; this turns that into an
    // explicit failure so the return type can stay non-nullable.
    if (valueString is null)
    {
      throw new InvalidOperationException("Value is null.");
    }

    return valueString;
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> <see cref="IConvertible"/>
  ///   value to its <see cref="string"/> equivalent representation using
  ///   the <see cref="CultureInfo.InvariantCulture"/>.
  /// </summary>
  /// <seealso cref="ToNotNullInvariantString(IConvertible)"/>
  public static string ToInvariantString(this IConvertible self)
  {
    Guard.IsNotNull(self);

    // Invariant culture keeps the text stable across machines, for example 1234.5 always becomes
    // "1234.5" and never "1234,5".
    return self.ToString(CultureInfo.InvariantCulture);
  }

  /// <inheritdoc cref="ToNotNullString"/>
  /// <seealso cref="ToInvariantString(IConvertible)"/>
  public static string ToNotNullInvariantString(
    this IConvertible self
  )
  {
    Guard.IsNotNull(self);

    // Same as ToInvariantString, but a null string from the value throws instead of passing
    // through.
    return self.ToNotNullString(CultureInfo.InvariantCulture);
  }

  #endregion
}
