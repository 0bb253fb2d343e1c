#nullable enable
using System;
using System.Linq;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   <see cref="IRawMeta"/> utility class.
/// </summary>
public static class RawMetaExtensions
{
  #region Static methods

  /// <summary>
  ///   Converts the given <paramref name="self"/> instance to
  ///   a <see cref="RawMeta"/> instance. If the <paramref name="self"/>
  ///   instance is already a <see cref="RawMeta"/> instance, it returns
  ///   it directly.
  /// </summary>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  public static RawMeta ToMeta(this IRawMeta self)
  {
    Guard.IsNotNull(self);

    // Returning the same instance means changes made through the result also affect the argument;
    // only other implementations are copied.
    if (self is RawMeta meta)
    {
      return meta;
    }

    // Other IRawMeta implementations are copied into a new RawMeta, so later changes to the source
    // are not reflected.
    meta = new RawMeta(self.ToDictionary());

    return meta;
  }

  /// <summary>
  ///   Converts the given <paramref name="self"/> instance to
  ///   a <see cref="ReadOnlyRawMeta"/> instance. If the
  ///   <paramref name="self"/> instance is already a
  ///   <see cref="ReadOnlyRawMeta"/> instance, it returns it directly.
  /// </summary>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="self"/> is NULL.
  /// </exception>
  public static ReadOnlyRawMeta ToReadOnlyMeta(
    this IRawMeta self
  )
  {
    Guard.IsNotNull(self);

    // Returns the same instance when it is already read-only; every other implementation,
    // including a writable RawMeta, is copied.
    if (self is ReadOnlyRawMeta meta)
    {
      return meta;
    }

    meta = new ReadOnlyRawMeta(self.ToDictionary());

    return meta;
  }

  #endregion
}
