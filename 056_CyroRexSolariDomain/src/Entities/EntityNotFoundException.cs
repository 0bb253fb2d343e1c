namespace CyroRex.Solari.Domain.Entities;

/// <summary>
/// Thrown when an entity that must exist is not found.
/// </summary>
public class EntityNotFoundException : Exception
{
    public EntityNotFoundException(Type entityType, object? id = null)
        : base(id == null
            ? $"There is no such an entity. Entity type: {entityType?.FullName}"
            : $"There is no such an entity given id. Entity type: {entityType?.FullName}, id: {id}")
    {
        EntityType = entityType;
        Id = id;
    }

    public Type EntityType { get; }

    public object? Id { get; }
}
