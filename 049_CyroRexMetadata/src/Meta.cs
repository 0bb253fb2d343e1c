#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Metadata.Binding;

namespace CyroRex.Metadata;

using CommunityToolkit.Diagnostics;

/// <summary>
///   Provides access to a structured data storage system that enables inherited and typed value access.
/// </summary>
public class Meta
  : MetaBase<MetaValue>,
    IMeta,
    IReadOnlyMeta,
    IReadOnlyMeta<MetaValue>,
    IWrittableMeta<MetaValue>,
    IEquatable<Meta>,
    ICloneable
{
  #region Constructor & Destructor Methods

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase()"/>
  public Meta()
    : base(new MetaData<MetaValue>(false))
  {
  }

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase(IMeta)"/>
  public Meta(IMeta meta)
    : base(new MetaData<MetaValue>(false, meta))
  {
  }

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase(IReadOnlyMeta)"/>
  public Meta(Meta meta)
    : base(new MetaData<MetaValue>(false, meta.Data))
  {
  }

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase(IReadOnlyMeta)"/>
  public Meta(ReadOnlyMeta meta)
    : base(new MetaData<MetaValue>(false, meta.Data))
  {
  }

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase(IEnumerable{KeyValuePair{string,TValue}})"/>
  public Meta(IEnumerable<KeyValuePair<string, MetaValue>> data)
    : base(new MetaData<MetaValue>(false, data))
  {
  }

  /// <inheritdoc cref="MetaBase{TValue}.MetaBase(IDictionary{string,TValue})"/>
  public Meta(IDictionary<string, MetaValue> data)
    : base(new MetaData<MetaValue>(false, data))
  {
  }

  /// <summary>
  /// Internal constructor used by merge helpers; it still copies the given data into a new writable
  /// MetaData.
  /// </summary>
  internal Meta(MetaData<MetaValue> data)
    : base(new MetaData<MetaValue>(false, data))
  {
  }

  #endregion

  #region Instance Methods

  /// <inheritdoc/>
  public IEnumerable<IMetaScope> GetChildren()
  {
    // Each child is wrapped in a new MetaScope on every call, so results are views over Data, not
    // cached objects.
    return Data.GetChildren().Select(i => new MetaScope(i));
  }

  /// <inheritdoc/>
  public IMetaScope GetScope(string key)
  {
    // The scope is wrapped in a MetaScope so callers get the public scope interface rather than
    // the internal data object.
    var scope = Data.GetScope(key);

    return new MetaScope(scope);
  }

  /// <inheritdoc/>
  public void SetScope(
    string key,
    IMetaSerializable? serializable
  )
  {
    // A null serializable passes a null meta to the base, which decides how an empty scope is
    // stored.
    IMeta? meta = serializable?.GetMeta();

    base.SetScope(key, meta);
  }

  /// <inheritdoc/>
  public bool Equals(Meta? other)
  {
    // Routes through the static overload so instance and static equality always agree, including
    // for a null argument.
    return Meta.Equals(this, other);
  }

  /// <summary>
  ///   Determines if the specified instances of <see cref="Meta"/> class are the same.
  /// </summary>
  /// <returns>
  ///   <c>true</c> if the two specified instances are the same; otherwise, <c>false</c>.
  /// </returns>
  public static bool Equals(Meta? first, Meta? second)
  {
    // Equality is decided by the stored data, not by reference; null instances are compared via
    // their null Data.
    return MetaData<MetaValue>.Equals(first?.Data, second?.Data);
  }

  /// <inheritdoc/>
  public void MergeWith(Meta? meta)
  {
    // A null meta is passed through as null data, leaving the handling of that case to MergeWith
    // on the data.
    Data.MergeWith(meta?.Data);
  }

  /// <summary>
  ///   Merge both <see cref="Meta"/> instances into a new <see cref="Meta"/> instance.
  /// </summary>
  /// <param name="first">
  ///   The first <see cref="Meta"/> instance involved in merging.
  /// </param>
  /// <param name="second">
  ///   The second <see cref="Meta"/> instance involved in merging.
  /// </param>
  /// <exception cref="ArgumentNullException">
  ///   <paramref name="first"/> is NULL.
  ///   <br/>
  ///   <b>or</b>
  ///   <br/>
  ///   <paramref name="second"/> is NULL.
  /// </exception>
  public static Meta Merge(Meta first, Meta second)
  {
    Guard.IsNotNull(first);
    Guard.IsNotNull(second);

    // Order matters: second is merged after first, so MergeData decides which side wins for a
    // shared key. The null-forgiving operator relies on both inputs being non-null.
    var data = MetaData<MetaValue>
      .MergeData(new[] { first.Data, second.Data })!;

    return new Meta(data);
  }

  /// <summary>
  ///   Merge both <see cref="Meta"/> instances into a new <see cref="Meta"/> instance.
  /// </summary>
  /// <param name="first">
  ///   The first <see cref="Meta"/> instance involved in merging.
  /// </param>
  /// <param name="second">
  ///   The second <see cref="Meta"/> instance involved in merging.
  /// </param>
  public static Meta? MergeOrDefault(
    Meta? first,
    Meta? second
  )
  {
    // Either argument may be null; MergeData returning null signals there was nothing to merge.
    var data = MetaData<MetaValue>
      .MergeData(new[] { first?.Data, second?.Data });

    if (data == null)
    {
      return null;
    }

    return new Meta(data);
  }

  /// <summary>
  ///   Merge all the <see cref="Meta"/> instances, specified within the
  ///   <paramref name="items"/> argument, into a new <see cref="Meta"/>
  ///   instance.
  /// </summary>
  /// <param name="items">
  ///   All the <see cref="Meta"/> instances to merge.
  /// </param>
  public static Meta? Merge(params Meta[]? items)
  {
    // A null array is passed as null, and a null result from MergeData is returned as a null Meta
    // instead of an empty one.
    var data = MetaData<MetaValue>
      .MergeData(items?.Cast<IReadOnlyMeta<MetaValue>>());

    if (data == null)
    {
      return null;
    }

    return new Meta(data);
  }

  /// <summary>
  ///   Creates a new <see cref="ReadOnlyMeta"/> instance containing the metadata present within the current instance.
  /// </summary>
  public ReadOnlyMeta ToReadOnlyMeta()
  {
    // Builds a new read-only instance from this one rather than returning a read-only view of it.
    return new ReadOnlyMeta(this);
  }

  /// <summary>
  ///   Creates a new instance of <see cref="Meta"/> containing the metadata present within the current instance.
  /// </summary>
  public Meta Clone()
  {
    // Uses the copy constructor, which copies Data into new MetaData, so the clone can be changed
    // without touching the source.
    return new Meta(this);
  }

  /// <summary>
  /// Explicit implementation so the typed Clone stays the public one while ICloneable still works.
  /// </summary>
  object ICloneable.Clone()
  {
    return Clone();
  }

  /// <summary>
  /// Explicit interface members forward to the public methods so every interface shares one
  /// implementation.
  /// </summary>
  IReadOnlyMetaScope<MetaValue> IReadOnlyMeta<MetaValue>.GetScope(
    string key
  )
  {
    return GetScope(key);
  }

  IEnumerable<IReadOnlyMetaScope> IReadOnlyMeta.GetChildren()
  {
    return GetChildren();
  }

  IReadOnlyMetaScope IReadOnlyMeta.GetScope(string key)
  {
    return GetScope(key);
  }

  IEnumerable<IReadOnlyMetaScope<MetaValue>> IReadOnlyMeta<MetaValue>.GetChildren()
  {
    return GetChildren();
  }

  #endregion
}
