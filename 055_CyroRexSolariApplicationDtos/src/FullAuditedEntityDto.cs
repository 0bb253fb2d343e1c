/*
 * Abstract counterpart of the full-audited aggregate DTO that derives directly from EntityDto. It
 * therefore carries Id and the six creation, modification and deletion fields but no concurrency
 * stamp. Its protected copy constructor copies Id through the base, which rejects a null source,
 * and then copies the audit fields.
 */
namespace CyroRex.Solari.Application.Dtos;

using CyroRex.Solari.Auditing;

public abstract class FullAuditedEntityDto<TKey> : EntityDto<TKey>, ICreationAudited, ILastModificationAudited, IDeletionAudited
{
    protected FullAuditedEntityDto() { }

    protected FullAuditedEntityDto(FullAuditedEntityDto<TKey> entity) : base(entity)
    {
        CreationTime = entity.CreationTime;
        CreatorId = entity.CreatorId;
        LastModificationTime = entity.LastModificationTime;
        LastModifierId = entity.LastModifierId;
        DeletionTime = entity.DeletionTime;
        DeleterId = entity.DeleterId;
    }

    public DateTime CreationTime { get; set; }
    public Guid? CreatorId { get; set; }
    public DateTime? LastModificationTime { get; set; }
    public Guid? LastModifierId { get; set; }
    /// <summary>
    /// Both deletion values are nullable and independent here, so setting one through its interface
    /// setter leaves the other unchanged.
    /// </summary>
    public DateTime? DeletionTime { get; set; }
    public Guid? DeleterId { get; set; }

    void ICreationAudited.SetCreatorId(Guid? creatorId) => CreatorId = creatorId;
    void ILastModificationAudited.SetLastModifierId(Guid? lastModifierId) => LastModifierId = lastModifierId;
    void IDeletionAudited.SetDeleterId(Guid? deleterId) => DeleterId = deleterId;

    /// <summary>
    /// Creation time goes through its own settable interface, separate from the creator setter, so
    /// the two can be assigned independently.
    /// </summary>
    void IHasSettableCreationTime.SetCreationTime(DateTime creationTime) => CreationTime = creationTime;
    void IHasSettableLastModificationTime.SetLastModificationTime(DateTime? lastModificationTime) => LastModificationTime = lastModificationTime;
    void IHasSettableDeletionTime.SetDeletionTime(DateTime? deletionTime) => DeletionTime = deletionTime;
}
