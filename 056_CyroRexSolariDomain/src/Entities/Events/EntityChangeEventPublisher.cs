/*
 * Turns entity create, update and delete notices into typed EntityCreated, EntityUpdated and
 * EntityDeleted events. The events are queued on the current unit of work rather than published at
 * once. Each public method picks the open generic event type. TriggerEventWithEntity closes it
 * over the entity's runtime type, builds the event by reflection, wraps it in a record and hands
 * it to AddOrReplaceEvent. IsSameEntityEventRecord is the match predicate, and it pairs records
 * only when event type and entity keys agree. Non-entities and calls made outside a unit of work
 * are logged as warnings and dropped.
 */
using System;
using Microsoft.Extensions.Logging;
using CyroRex.Solari.DependencyInjection;
using CyroRex.Solari.EventBus;
using CyroRex.Solari.Uow;

namespace CyroRex.Solari.Domain.Entities.Events;

public class EntityChangeEventPublisher : IEntityChangeEventPublisher, ITransientDependency
{
    public EntityChangeEventPublisher(
        IEventBus eventBus,
        IUnitOfWorkManager unitOfWorkManager,
        ILogger<EntityChangeEventPublisher> logger)
    {
        EventBus = eventBus;
        UnitOfWorkManager = unitOfWorkManager;
        Logger = logger;
    }

    private IEventBus EventBus { get; }

    private IUnitOfWorkManager UnitOfWorkManager { get; }

    private ILogger<EntityChangeEventPublisher> Logger { get; }

    public virtual void PublishEntityCreatedEvent(object entity) =>
        TriggerEventWithEntity(typeof(EntityCreated<>), entity);

    public virtual void PublishEntityUpdatedEvent(object entity) =>
        TriggerEventWithEntity(typeof(EntityUpdated<>), entity);

    public virtual void PublishEntityDeletedEvent(object entity) =>
        TriggerEventWithEntity(typeof(EntityDeleted<>), entity);

    protected virtual void TriggerEventWithEntity(Type genericEventType, object entity)
    {
        if (entity is not IEntity)
        {
            Logger.LogWarning(
                "Entity '{EntryType}' does not extends '{EntityType}'. " +
                "Event could not be published", 
                entity.GetType(), typeof(IEntity));

            return;
        }

        var entityType = entity.GetType();
        // Uses the runtime type, so a Customer passed as object yields EntityCreated<Customer>.
        var eventType = genericEventType.MakeGenericType(entityType);

        // Build a new instance of EntityCreated/Updated/Deleted<TEntityType>
        var args = new[] {entity};
        var eventData = Activator.CreateInstance(eventType, args)!;

        var currentUnitOfWork = UnitOfWorkManager.Current;
        if (currentUnitOfWork == null)
        {
            Logger.LogWarning(
                "Current UnitOfWork is null. Event could not be published");

            return;
        }

        var eventRecord = new UnitOfWorkEventRecord(eventData, null);

        // Add or override the entity change event based on its old states
        currentUnitOfWork.AddOrReplaceEvent(eventRecord
            , otherRecord =>
                IsSameEntityEventRecord(eventRecord, otherRecord));
    }

    public bool IsSameEntityEventRecord(
        UnitOfWorkEventRecord left,
        UnitOfWorkEventRecord right)
    {
        if (left.EventType != right.EventType)
            return false;

        return EntityHelper.EntityEquals(GetEventEntity(left.EventData), GetEventEntity(right.EventData));
    }

    /// <summary>
    /// Reads a property named Entity by reflection, which EntityChanged&lt;T&gt; events have. Data
    /// without it, or whose value is not an IEntity, gives null, and EntityEquals returns false for
    /// null.
    /// </summary>
    private static IEntity? GetEventEntity(object? eventData) =>
        eventData?.GetType().GetProperty("Entity")?.GetValue(eventData) as IEntity;
}
