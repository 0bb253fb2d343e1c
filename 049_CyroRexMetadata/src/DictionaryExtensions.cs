#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IDictionary{TKey,TValue}"/> utility class.
/// </summary>
public static class DictionaryExtensions
{
  #region Static methods

  /// <summary>
  ///   Merge the content of the <paramref name="other"/> dictionary
  ///   into the current <paramref name="self"/> dictionary and return
  ///   the current <paramref name="self"/> dictionary. In particular,
  ///   entries within the <paramref name="other"/> dictionary could
  ///   overwrite the existing ones in the current <paramref name="self"/>
  ///   dictionary.
  /// </summary>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="other"/> is NULL.
  /// </exception>
  public static TDictionary MergeWith<TDictionary, TKey, TValue>(
    this TDictionary self,
    IReadOnlyDictionary<TKey, TValue> other
  )
    where TDictionary : IDictionary<TKey, TValue>
  {
    Guard.IsNotNull(self);
    Guard.IsNotNull(other);

    // Entries are applied in the enumeration order of other; an existing key in self is
    // overwritten and new keys are added, while keys only in self are kept. An empty other leaves
    // self unchanged.
    foreach (KeyValuePair<TKey, TValue> item in other)
    {
      self[item.Key] = item.Value;
    }

    // Returning self typed as TDictionary lets callers chain calls without losing the concrete
    // dictionary type.
    return self;
  }

  internal static MetaData<RawMetaValue> ToRawMetaData(
    this IDictionary<string, string?> self,
    bool isReadOnly
  )
  {
    Guard.IsNotNull(self);

    // The new dictionary uses the ordinal key comparer so raw metadata follows the same key rules
    // as the rest of the library, whatever comparer the source dictionary had.
    var data = self
      .ToDictionary(i => i.Key, i => new RawMetaValue(i.Value), Constants.DefaultMetaKeyComparer);

    return new MetaData<RawMetaValue>(isReadOnly, data);
  }

  #endregion
}
