#nullable enable
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IWrittableMeta{TValue}"/> utility class.
/// </summary>
public static class WrittableMetaExtensions
{
  #region Static methods

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="JsonSerializationException">
  ///   An error has occurred while serializing the given <paramref name="value"/>. Please, refer
  ///   to the inner exception for more information about the error.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<MetaValue> self,
    T value,
    JsonSerializer serializer,
    [CallerMemberName] string? key = null
  )
    where T : class
  {
    Guard.IsNotNull(self);

    // The value is serialized with the given JsonSerializer before the key is checked, so a
    // serialization error surfaces even when key is null.
    MetaValue metaValue = MetaValue.Create(value, serializer);

    // With CallerMemberName, key defaults to the calling member name; the assignment replaces any
    // existing value for that key.
    self[key ?? throw new ArgumentNullException(nameof(key))] = metaValue;
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<MetaValue> self,
    string key,
    T value,
    IFormatProvider? format = null
  )
    where T : IConvertible
  {
    Guard.IsNotNull(self);

    // The format provider controls how the value is turned into text; null leaves the choice to
    // MetaValue.
    self[key ?? throw new ArgumentNullException(nameof(key))] = new MetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<MetaValue> self,
    string key,
    T? value,
    IFormatProvider? format = null
  )
    where T : struct, IConvertible
  {
    Guard.IsNotNull(self);

    // A null T? is stored as a NULL meta value rather than removing the key.
    self[key ?? throw new ArgumentNullException(nameof(key))] = new MetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<MetaValue> self,
    T value,
    IFormatProvider? format = null,
    [CallerMemberName] string? key = null
  )
    where T : IConvertible
  {
    Guard.IsNotNull(self);

    // Key comes from the calling member when omitted, so a property setter writes under its own
    // name.
    self[key ?? throw new ArgumentNullException(nameof(key))] = new MetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<MetaValue> self,
    T? value,
    IFormatProvider? format = null,
    [CallerMemberName] string? key = null
  )
    where T : struct, IConvertible
  {
    Guard.IsNotNull(self);

    self[key ?? throw new ArgumentNullException(nameof(key))] = new MetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="JsonSerializationException">
  ///   An error has occurred while serializing the given <paramref name="value"/>. Please, refer
  ///   to the inner exception for more information about the error.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<RawMetaValue> self,
    T value,
    JsonSerializer serializer,
    [CallerMemberName] string? key = null
  )
    where T : class
  {
    Guard.IsNotNull(self);

    // Same as the MetaValue overload, but produces a RawMetaValue for raw string storage.
    RawMetaValue metaValue = RawMetaValue.Create(value, serializer);

    self[key ?? throw new ArgumentNullException(nameof(key))] = metaValue;
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<RawMetaValue> self,
    string key,
    T value,
    IFormatProvider? format = null
  )
    where T : IConvertible
  {
    Guard.IsNotNull(self);

    // The format provider decides the stored text, so pass the invariant culture to get
    // culture-independent raw strings.
    self[key ?? throw new ArgumentNullException(nameof(key))] = new RawMetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<RawMetaValue> self,
    string key,
    T? value,
    IFormatProvider? format = null
  )
    where T : struct, IConvertible
  {
    Guard.IsNotNull(self);

    // A null T? is stored as a NULL raw value, keeping the key present.
    self[key ?? throw new ArgumentNullException(nameof(key))] = new RawMetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<RawMetaValue> self,
    T value,
    IFormatProvider? format = null,
    [CallerMemberName] string? key = null
  )
    where T : IConvertible
  {
    Guard.IsNotNull(self);

    self[key ?? throw new ArgumentNullException(nameof(key))] = new RawMetaValue(value, format);
  }

  /// <exception cref="ArgumentException">
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static void Set<T>(
    this IWrittableMeta<RawMetaValue> self,
    T? value,
    IFormatProvider? format = null,
    [CallerMemberName] string? key = null
  )
    where T : struct, IConvertible
  {
    Guard.IsNotNull(self);

    self[key ?? throw new ArgumentNullException(nameof(key))] = new RawMetaValue(value, format);
  }

  #endregion
}
