#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using CyroRex.Metadata.Binding;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IReadOnlyMeta{TValue}"/> utility class.
/// </summary>
public static class ReadOnlyMetaOfTValueExtensions
{
  #region Static methods

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  public static bool HasScope<TValue>(
    this IReadOnlyMeta<TValue> self,
    string scopeName
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);

    // A scope counts as present only if it has at least one child; an empty or missing scope
    // returns false.
    return self
      .GetScope(scopeName)
      .GetChildren()
      .Any();
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  internal static IEnumerable<KeyValuePair<string, TValue>> GetData<TValue>(
    this IReadOnlyMeta<TValue> self,
    string? key = null
  )
    where TValue : struct, IMetaValue
  {
    return self.GetData(key, null);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  internal static IEnumerable<KeyValuePair<string, TValue>> GetData<TValue>(
    this IReadOnlyMeta<TValue> self,
    string? key,
    string? prefix
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);

    // A null key enumerates from the current level; otherwise enumeration starts inside that
    // scope.
    if (key is not null)
    {
      self = self.GetScope(key);
    }

    foreach (IReadOnlyMetaScope<TValue> item in self.GetChildren())
    {
      // The prefix carries the full path down the recursion, so nested keys come out combined with
      // MetaPath, for example a scope "a" with child "b" yields "a" joined with "b".
      key = prefix is not null
        ? MetaPath.Combine(prefix, item.Key)
        : item.Key;

      // Scopes without a value are not yielded themselves, but their descendants still are.
      if (item.Value is { } value)
      {
        yield return new(key, value);
      }

      // Recursion walks every level depth-first, yielding a parent's value before its children.
      // Results are produced lazily as the sequence is enumerated.
      IEnumerable<KeyValuePair<string, TValue>> children = self
        .GetData(item.Key, key);

      foreach (KeyValuePair<string, TValue> kvp in children)
      {
        yield return kvp;
      }
    }
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static bool Has<TValue>(
    this IReadOnlyMeta<TValue> self,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    // True when the key exists, even if its stored value is NULL; only a missing key returns
    // false.
    return self
      .Find(key)
      .HasValue;
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static bool TryGet<TValue>(
    this IReadOnlyMeta<TValue> self,
    out TValue value,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    // CallerMemberName fills key with the calling member name, so a property getter can call
    // TryGet without naming its key.
    Guard.IsNotNull(key);

    return self.TryGet(key, out value);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="Binding.KeyNotFoundException"><paramref name="key"/> was not found.</exception>
  public static TValue Get<TValue>(
    this IReadOnlyMeta<TValue> self,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);
    Guard.IsNotNull(key);

    // A missing key throws, but a stored NULL value is returned as found.
    if (self[key] is not { } value)
    {
      throw new Binding.KeyNotFoundException($"Value for key '{key}' was not found.", key);
    }

    return value;
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="Binding.KeyNotFoundException"><paramref name="key"/> was not found.</exception>
  public static TResult Get<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    Func<TValue, TResult> valueProvider,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(key);

    return self.Get(key, valueProvider);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="Binding.KeyNotFoundException"><paramref name="key"/> was not found.</exception>
  /// <exception cref="MetaBindingException"><paramref name="key"/> value is NULL.</exception>
  [return: NotNull]
  public static TResult GetNotNull<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    Func<TValue, TResult> valueProvider,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(key);

    return self.GetNotNull(key, valueProvider);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TValue? Find<TValue>(
    this IReadOnlyMeta<TValue> self,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);
    Guard.IsNotNull(key);

    return self[key];
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TResult? Find<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    Func<TValue, TResult?> valueProvider,
    TResult? defaultValue = default,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(key);

    return self.Find(key, valueProvider, defaultValue);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TResult FindNotNull<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    Func<TValue, TResult?> valueProvider,
    TResult defaultValue,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);

    TValue? value = self.Find(key);

    // A missing key and a stored NULL value both return defaultValue without calling
    // valueProvider.
    if (value is not { IsNull: false } notNullValue)
    {
      return defaultValue;
    }

    // A null result from valueProvider also falls back to defaultValue, so the result is null only
    // if defaultValue is.
    TResult result = valueProvider(notNullValue) ?? defaultValue;

    return result;
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TValue GetOrDefault<TValue>(
    this IReadOnlyMeta<TValue> self,
    [CallerMemberName] string? key = null
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);
    Guard.IsNotNull(key);

    // A missing key returns default(TValue) rather than throwing.
    return self[key].GetValueOrDefault();
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static bool TryGet<TValue>(
    this IReadOnlyMeta<TValue> self,
    string key,
    out TValue value
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);
    Guard.IsNotNull(key);

    // Only a missing key reports false; a stored NULL value still reports true.
    if (self[key] is not { } foundValue)
    {
      value = default;

      return false;
    }

    value = foundValue;

    return true;
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="Binding.KeyNotFoundException"><paramref name="key"/> was not found.</exception>
  public static TResult Get<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    string key,
    Func<TValue, TResult> valueProvider
  )
    where TValue : struct, IMetaValue
  {
    Guard.IsNotNull(self);

    // Get throws for a missing key before valueProvider runs.
    TValue value = self.Get(key);

    return valueProvider(value);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  /// <exception cref="Binding.KeyNotFoundException"><paramref name="key"/> was not found.</exception>
  /// <exception cref="MetaBindingException"><paramref name="key"/> value is NULL.</exception>
  [return: NotNull]
  public static TResult GetNotNull<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    string key,
    Func<TValue, TResult> valueProvider
  )
    where TValue : struct, IMetaValue
  {
    TResult result = self.Get(key, valueProvider);

    // Distinguishes a missing key, thrown by Get, from a key whose converted value is null, thrown
    // here.
    if (result is null)
    {
      throw new MetaBindingException($"Value for key '{key}' is null.", key);
    }

    return result;
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TResult? Find<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    string key,
    Func<TValue, TResult?> valueProvider,
    TResult? defaultValue = default
  )
    where TValue : struct, IMetaValue
  {
    TValue? value = self.Find(key);

    // Unlike FindNotNull, a stored NULL value is still passed to valueProvider; only a missing key
    // returns defaultValue.
    if (value is not { } notNullValue)
    {
      return defaultValue;
    }

    return valueProvider(notNullValue);
  }

  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="valueProvider"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="key"/> is NULL.
  /// </exception>
  public static TResult FindNotNull<TValue, TResult>(
    this IReadOnlyMeta<TValue> self,
    string key,
    Func<TValue, TResult?> valueProvider,
    TResult defaultValue
  )
    where TValue : struct, IMetaValue
  {
    TValue? value = self.Find(key);

    // Both a missing key and a stored NULL skip valueProvider and return defaultValue.
    if (value is not { IsNull: false } notNullValue)
    {
      return defaultValue;
    }

    TResult result = valueProvider(notNullValue) ?? defaultValue;

    return result;
  }

  #endregion
}
