/*
 * Declares a publisher with one method per change kind, each taking the entity as an untyped
 * object.
 */
namespace CyroRex.Solari.Domain.Entities.Events
{
    public interface IEntityChangeEventPublisher
    {
        void PublishEntityCreatedEvent(object entity);

        void PublishEntityUpdatedEvent(object entity);

        void PublishEntityDeletedEvent(object entity);
    }
}
