using Microsoft.Extensions.DependencyInjection;

namespace WellaLio.EventBus;

/// <summary>
/// An <see cref="IEventBus"/> that publishes events to the handlers registered
/// in the current <see cref="IServiceProvider"/>, using a new scope for each
/// call to <see cref="PublishAsync{TEvent}(TEvent, CancellationToken)"/>.
/// </summary>
internal sealed class ServiceProviderEventBus : IEventBus
{
	/// <summary>
	/// The bus is a singleton, so it holds the scope factory rather than a provider and opens
	/// scopes itself.
	/// </summary>
	private readonly IServiceScopeFactory _scopeFactory;

	public ServiceProviderEventBus(IServiceScopeFactory scopeFactory)
	{
		_scopeFactory = scopeFactory;
	}

	public async Task PublishAsync<TEvent>(TEvent @event, CancellationToken ct = default)
	{
		// Resolve in a new scope each time
		using var scope = _scopeFactory.CreateScope();

		// Scoped handlers live only until this scope is disposed after the loop; with none
		// registered, nothing runs.
		var eventHandlers = scope.ServiceProvider.GetServices<IEventHandler<TEvent>>();

		// Notify obsever handlers
		foreach (var eventHandler in eventHandlers)
		{
			// Handlers run in turn; an exception stops later ones and reaches the caller.
			await eventHandler.HandleAsync(@event, ct);
		}
	}
}
