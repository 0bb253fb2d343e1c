/*
 * Concrete aggregate-root DTO that adds creation, modification and deletion audit fields on top of
 * Id and the concurrency stamp. The copy constructor lets the base chain copy Id and
 * ConcurrencyStamp, then copies the six audit fields itself. Each audit interface setter writes
 * directly to the matching public property, so the interface and the property share one state.
 */
namespace CyroRex.Solari.Application.Dtos;

using CyroRex.Solari.Auditing;

public class FullAuditedAggregateRootDto<TKey> : AggregateRootDto<TKey>, ICreationAudited, ILastModificationAudited, IDeletionAudited
{
    public FullAuditedAggregateRootDto() { }

    public FullAuditedAggregateRootDto(FullAuditedAggregateRootDto<TKey> root) : base(root)
    {
        CreationTime = root.CreationTime;
        CreatorId = root.CreatorId;
        LastModificationTime = root.LastModificationTime;
        LastModifierId = root.LastModifierId;
        DeletionTime = root.DeletionTime;
        DeleterId = root.DeleterId;
    }

    /// <summary>
    /// This type is non-nullable, so an unset creation time reads as DateTime.MinValue, while the
    /// modification and deletion times below read as null.
    /// </summary>
    public DateTime CreationTime { get; set; }
    public Guid? CreatorId { get; set; }
    public DateTime? LastModificationTime { get; set; }
    public Guid? LastModifierId { get; set; }
    public DateTime? DeletionTime { get; set; }
    public Guid? DeleterId { get; set; }

    void ICreationAudited.SetCreatorId(Guid? creatorId) => CreatorId = creatorId;
    void IHasSettableCreationTime.SetCreationTime(DateTime creationTime) => CreationTime = creationTime;

    void ILastModificationAudited.SetLastModifierId(Guid? lastModifierId) => LastModifierId = lastModifierId;
    void IHasSettableLastModificationTime.SetLastModificationTime(DateTime? lastModificationTime) => LastModificationTime = lastModificationTime;

    void IDeletionAudited.SetDeleterId(Guid? deleterId) => DeleterId = deleterId;
    void IHasSettableDeletionTime.SetDeletionTime(DateTime? deletionTime) => DeletionTime = deletionTime;
}
