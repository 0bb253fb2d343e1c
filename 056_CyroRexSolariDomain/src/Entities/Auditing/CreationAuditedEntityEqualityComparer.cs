/*
 * Compares creation-audited entities by id, creation time and creator id. Times are converted to
 * UTC before comparing and hashing, so one instant held as local time and as UTC time still
 * matches.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Solari.Domain.Entities.Auditing;

public abstract class CreationAuditedEntityEqualityComparer<TEntity, TKey> : 
    EntityEqualityComparer<TEntity, TKey>
    where TEntity : CreationAuditedEntity<TKey>
{
    protected override bool AreEqual(TEntity x, TEntity y) =>
        base.AreEqual(x, y)
        && x.CreationTime.ToUniversalTime() == y.CreationTime.ToUniversalTime()
        && x.CreatorId == y.CreatorId;

    protected override void GetHashCode(TEntity obj, ref HashCode builder)
    {
        base.GetHashCode(obj, ref builder);

        builder.Add(obj.CreationTime.ToUniversalTime());
        builder.Add(obj.CreatorId);
    }
}
