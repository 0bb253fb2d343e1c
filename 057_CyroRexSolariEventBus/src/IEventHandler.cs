namespace CyroRex.Solari.EventBus;

/// <summary>
/// Marks an event handler; handlers implement <see cref="IEventHandler{TEvent}"/>.
/// </summary>
public interface IEventHandler
{
}
