#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IReadOnlyMeta"/> utility class.
/// </summary>
public static class ReadOnlyMetaExtensions
{
  #region Static methods

  /// <summary>
  ///   Converts the given <paramref name="self"/> instance to
  ///   a <see cref="RawMeta"/> instance.
  /// </summary>
  /// <remarks>
  ///   Even if the given <paramref name="self"/> instance is of
  ///   <see cref="RawMeta"/> type, this method will always create
  ///   a new instance.
  /// </remarks>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  public static RawMeta ToRawMeta(this IReadOnlyMeta self)
  {
    Guard.IsNotNull(self);

    return new RawMeta(self.ToRawMetaData());
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> instance to
  ///   a <see cref="ReadOnlyRawMeta"/> instance.
  /// </summary>
  /// <remarks>
  ///   Even if the given <paramref name="self"/> instance is of
  ///   <see cref="ReadOnlyRawMeta"/> type, this method will always
  ///   create a new instance.
  /// </remarks>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  public static ReadOnlyRawMeta ToReadOnlyRawMeta(
    this IReadOnlyMeta self
  )
  {
    Guard.IsNotNull(self);

    return new ReadOnlyRawMeta(self.ToRawMetaData());
  }

  #endregion

  #region Extension methods

  private static IDictionary<string, string?> ToRawMetaData(
    this IReadOnlyMeta self
  )
  {
    // Meta and ReadOnlyMeta expose their Data directly, which avoids building an intermediate
    // dictionary; any other implementation goes through ToDictionary.
    IEnumerable<KeyValuePair<string, MetaValue>> dataSet = self switch
    {
      Meta meta => meta.Data,
      ReadOnlyMeta readOnlyMeta => readOnlyMeta.Data,
      _ => self.ToDictionary(),
    };

    // Values are stored as invariant culture strings so the raw form does not depend on the
    // current culture. The default key comparer is used here and RawMeta construction handles key
    // rules.
    return dataSet
      .ToDictionary(
        i => i.Key,
        i => i.Value.ToString(CultureInfo.InvariantCulture)
      );
  }

  #endregion
}
