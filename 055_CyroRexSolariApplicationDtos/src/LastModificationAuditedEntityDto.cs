/*
 * Abstract DTO that adds the last modifier and modification time on top of the creation-audited
 * DTO's Id, creator and creation time.
 */
namespace CyroRex.Solari.Application.Dtos;

using CyroRex.Solari.Auditing;

public abstract class LastModificationAuditedEntityDto<TKey> : CreationAuditedEntityDto<TKey>, ILastModificationAudited
{
    public LastModificationAuditedEntityDto() { }

    /// <summary>
    /// The base chain copies Id, creator and creation time before this body runs, and a null source
    /// throws in EntityDto's guard.
    /// </summary>
    public LastModificationAuditedEntityDto(LastModificationAuditedEntityDto<TKey> entity) : base(entity)
    {
        CreatorId = entity.CreatorId;
        CreationTime = entity.CreationTime;
        LastModifierId = entity.LastModifierId;
        LastModificationTime = entity.LastModificationTime;
    }

    public Guid? LastModifierId { get; set; }

    /// <summary>
    /// This is nullable and reads null until set, whereas the inherited CreationTime defaults to
    /// DateTime.MinValue.
    /// </summary>
    public DateTime? LastModificationTime { get; set; }

    void ILastModificationAudited.SetLastModifierId(Guid? lastModifierId) => LastModifierId = lastModifierId;
    void IHasSettableLastModificationTime.SetLastModificationTime(DateTime? lastModificationTime) => LastModificationTime = lastModificationTime;
}
