/*
 * Abstract DTO that adds the creator and creation time to the base Id. The copy constructor copies
 * all three, and the explicit interface setters let callers that hold only the audit interfaces
 * assign them.
 */
namespace CyroRex.Solari.Application.Dtos;

using CyroRex.Solari.Auditing;

public abstract class CreationAuditedEntityDto<TKey> : EntityDto<TKey>, ICreationAudited
{
    public CreationAuditedEntityDto() { }

    public CreationAuditedEntityDto(CreationAuditedEntityDto<TKey> entity) : base(entity)
    {
        CreatorId = entity.CreatorId;
        CreationTime = entity.CreationTime;
    }

    public Guid? CreatorId { get; set; }

    /// <summary>
    /// When unset this is default(DateTime), that is DateTime.MinValue, not null.
    /// </summary>
    public DateTime CreationTime { get; set; } = default;

    void ICreationAudited.SetCreatorId(Guid? creatorId) => CreatorId = creatorId;
    void IHasSettableCreationTime.SetCreationTime(DateTime creationTime) => CreationTime = creationTime;
}
