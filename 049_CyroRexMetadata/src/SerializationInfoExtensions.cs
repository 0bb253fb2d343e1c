#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="SerializationInfo"/> utility class.
/// </summary>
public static class SerializationInfoExtensions
{
  #region Static methods

  /// <summary>
  /// Pure marks that this lookup only reads the entries and has no side effects.
  /// </summary>
  [Pure]
  private static bool HasValue(
    this SerializationInfo self,
    string name
  )
  {
    Guard.IsNotNull(self);

    // SerializationInfo offers no existence check, so entries are scanned linearly until a
    // matching name is found.
    SerializationInfoEnumerator enumerator = self.GetEnumerator();

    while (enumerator.MoveNext())
    {
      SerializationEntry value = enumerator.Current;

      // Uses the ordinal meta key comparer, so names must match case exactly.
      if (Constants.DefaultMetaKeyComparer.Equals(value.Name, name))
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  ///   Gets the value associated with the specified <paramref name="name"/>, and
  ///   converts it to a specific type. If the <paramref name="name"/> does not
  ///   exists, <paramref name="self"/> will return the default value for the
  ///   <c>T</c> type.
  /// </summary>
  /// <typeparam name="T">
  ///   The type returned by the <paramref name="self"/> instance.
  /// </typeparam>
  /// <param name="self">
  ///   The <see cref="SerializationInfo"/> instance where the metadata info is stored.
  /// </param>
  /// <param name="name">
  ///   The name of the value to retrieve.
  /// </param>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  [return: MaybeNull]
  public static T GetValueOrDefault<T>(
    this SerializationInfo self,
    string name
  )
  {
    Guard.IsNotNull(self);

    // Checking first avoids the SerializationException that GetValue throws for a missing name.
    if (self.HasValue(name))
    {
      // GetValue converts to T; the cast and null-forgiving operator assume the stored value
      // converts to T and is not null.
      return (T)self.GetValue(name, typeof(T))!;
    }

    // A missing name yields default(T), for example 0 for int or null for a reference type.
    return default!;
  }

  #endregion
}
