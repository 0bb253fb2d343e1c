namespace WellaLio.EventBus;

/// <summary>
/// Interface for handlers of the given event type
/// </summary>
/// <typeparam name="TEvent">Type of event that may be handled by this type</typeparam>
public interface IEventHandler<in TEvent>
{
	/// <summary>
	/// Handle the event supplied.
	/// </summary>
	/// <param name="event">Event to handle</param>
	/// <param name="cancellationToken">Intent to cancel the asynchronous method</param>
	/// <returns>Task that resolves when the event has been handled.</returns>
	Task HandleAsync(TEvent @event, CancellationToken cancellationToken = default);
}
