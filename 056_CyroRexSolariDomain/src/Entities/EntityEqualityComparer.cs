/*
 * Compares entities by id through a chain of virtual hooks. The public Equals settles reference
 * identity and nulls, then AreEqual compares ids. Subclasses extend AreEqual and the ref HashCode
 * overload by calling the base and adding fields. Id equality and hashing default to
 * EqualityComparer<TKey>.Default but can be overridden.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Solari.Domain.Entities;

public abstract class EntityEqualityComparer<TEntity, TKey> : IEqualityComparer<TEntity>
    where TEntity : Entity<TKey>
{
    protected virtual new bool Equals(TKey x, TKey y) =>
        EqualityComparer<TKey>.Default.Equals(x, y);

    protected virtual int GetHashCode([DisallowNull] TKey key) =>
       EqualityComparer<TKey>.Default.GetHashCode(key);

    public bool Equals(TEntity x, TEntity y)
    {
        if (ReferenceEquals(x, y))
            return true;
        if (x is null || y is null)
            return false;

        return AreEqual(x, y);
    }

    protected virtual bool AreEqual([DisallowNull] TEntity x, [DisallowNull] TEntity y) =>
        Equals(x.Id, y.Id);

    protected virtual void GetHashCode(TEntity obj, ref HashCode builder)
    {
        // A null id adds 0, so GetHashCode(TKey), which disallows null, is never given one.
        builder.Add(obj.Id != null ? GetHashCode(obj.Id) : 0);
    }

    public int GetHashCode(TEntity obj)
    {
        // The builder is a struct passed by reference, so fields added inside the overrides reach
        // this copy.
        var hash = new HashCode();
        GetHashCode(obj, ref hash);
        return hash.ToHashCode();
    }
}
