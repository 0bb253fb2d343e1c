/*
 * Holds the handler types the bus subscribes to when it is constructed.
 */
using CyroRex.Solari.Collections;

namespace CyroRex.Solari.EventBus;

public class LocalEventBusOptions
{
    public ITypeList Handlers { get; } = new TypeList(typeof(IEventHandler<>));
}
