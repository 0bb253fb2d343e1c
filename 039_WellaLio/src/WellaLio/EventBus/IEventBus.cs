namespace WellaLio.EventBus;

/// <summary>
/// Interface for buses capable of publishing events
/// </summary>
public interface IEventBus
{
	/// <summary>
	/// Take the supplied event and locate all registered handlers to provide the event to each in turn.
	/// </summary>
	/// <typeparam name="TEvent">Type of even to publish</typeparam>
	/// <param name="evt">Event to publish to all registered recipients</param>
	/// <param name="cancellationToken">Intent to cancel the asynchronous method</param>
	/// <returns>Task that resolves when the publication is done.</returns>
	Task PublishAsync<TEvent>(TEvent evt, CancellationToken cancellationToken = default);
}
