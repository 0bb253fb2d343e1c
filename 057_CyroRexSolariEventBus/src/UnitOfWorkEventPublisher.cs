/*
 * Republishes the events queued on a unit of work through IEventBus, one at a time in order.
 * Passing onUnitOfWorkComplete false sends them straight to the handlers instead of queuing them
 * again.
 */
using CyroRex.Solari.DependencyInjection;
using CyroRex.Solari.Uow;

namespace CyroRex.Solari.EventBus;

[Dependency(ReplaceServices = true)]
public class UnitOfWorkEventPublisher : IUnitOfWorkEventPublisher, ITransientDependency
{
    private readonly IEventBus _eventBus;

    public UnitOfWorkEventPublisher(IEventBus eventBus)
    {
        _eventBus = eventBus;
    }

    public async Task PublishEventsAsync(IEnumerable<UnitOfWorkEventRecord> localEvents)
    {
        foreach (var localEvent in localEvents)
        {
            await _eventBus.PublishEventAsync(localEvent.EventData, onUnitOfWorkComplete: false).ConfigureAwait(false);
        }
    }
}
