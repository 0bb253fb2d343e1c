#nullable enable
using System;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IMetaValue"/> utility class.
/// </summary>
public static class MetaValueExtensions
{
  #region Static methods

  /// <summary>
  ///   Invokes the specified <paramref name="selector"/> function if
  ///   the meta value is not NULL or returns the <c>default</c> value
  ///   of the <typeparamref name="TResult"/> type.
  /// </summary>
  /// <example>
  ///   <para>
  ///     Assuming we have a <see cref="MetaValue"/> instance
  ///     <c><paramref name="metaValue">metaValue</paramref></c>; the
  ///     following statement:
  ///   </para>
  ///   <code language="cs">
  /// Uri? uri = metaValue.IfNotNull(i => new Uri(i.ToNotNullString()));
  ///   </code>
  ///   <para>is equivalent to the following:</para>
  ///   <code language="cs">
  /// Uri? uri = !metaValue.IsNull
  ///   ? new Uri(metaValue.ToNotNullString())
  ///   : null;
  ///   </code>
  /// </example>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="selector"/> is NULL.
  /// </exception>
  public static TResult? IfNotNull<TValue, TResult>(
    this TValue self,
    Func<TValue, TResult?> selector
  )
    where TValue : struct, IMetaValue
  {
    // TValue is a struct, so this guard is only reached with a value; the selector guard is the
    // one that can fail.
    Guard.IsNotNull(self);
    Guard.IsNotNull(selector);

    // A stored NULL short-circuits to default, so the selector only ever sees non-null values and
    // need not check IsNull itself.
    if (self.IsNull)
    {
      return default;
    }

    return selector(self);
  }

  #endregion
}
