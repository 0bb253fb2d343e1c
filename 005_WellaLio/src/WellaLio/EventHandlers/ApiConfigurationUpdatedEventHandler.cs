using WellaLio.API.Configuration;
using WellaLio.API.Features;
using WellaLio.EventBus;
using Microsoft.AspNetCore.Http;

namespace WellaLio.EventHandlers;

/// <summary>
///     The context when <see cref="IApiConfigurationUpdatedInterceptor.OnConfigurationChanged" /> is invoked.
/// </summary>
public sealed class ApiConfigurationUpdatedInterceptorContext
{
    /// <summary>
    ///     Gets a value that represents whether a restart is mandatory.
    /// </summary>
    public bool MandatoryRestartRequested { get; init; }

    /// <summary>
    ///     Gets the event fired by
    ///     <see cref="EventBus.IEventBus.PublishAsync{T}(T, CancellationToken?)" />
    ///     method.
    /// </summary>
    public ApiConfigurationUpdatedEvent Event { get; init; } = null!;

    /// <summary>
    ///     Gets or sets a value that represents is a restart required.
    /// </summary>
    public bool RestartRequested { get; set; }
}

/// <summary>
///     Allows to hook on <see cref="ApiConfigurationUpdatedEvent" /> event when it's raised by <see cref="IEventBus" />.
/// </summary>
public interface IApiConfigurationUpdatedInterceptor
{
    /// <summary>
    ///     Raised when by <see cref="IApiConfigurationProvider" /> when changes were applied without errors.
    /// </summary>
    /// <param name="context">The context.</param>
    void OnConfigurationChanged(ApiConfigurationUpdatedInterceptorContext context);
}

public sealed class ApiConfigurationUpdatedEventHandler : IEventHandler<ApiConfigurationUpdatedEvent>
{
    private readonly IHttpContextAccessor _httpContextAccessor;
    private readonly IEnumerable<IApiConfigurationUpdatedInterceptor> _interceptors;

    public ApiConfigurationUpdatedEventHandler(IHttpContextAccessor httpContextAccessor, IEnumerable<IApiConfigurationUpdatedInterceptor> interceptors)
    {
        _httpContextAccessor = httpContextAccessor;
        _interceptors = interceptors;
    }

    public async Task HandleAsync(ApiConfigurationUpdatedEvent @event, CancellationToken cancellationToken = default)
    {
        // Cors verification
        var restartRequested = @event.CurrentConfiguration.Cors != @event.PreviousConfiguration?.Cors;

        // A context is built only when interceptors exist, and all of them share that one
        // instance.
        if (_interceptors.ToList().Count > 0)
        {
            var context = new ApiConfigurationUpdatedInterceptorContext { MandatoryRestartRequested = restartRequested, Event = @event };

            foreach (var interceptor in _interceptors)
            {
                interceptor.OnConfigurationChanged(context);
                // Requests accumulate: once any interceptor sets RestartRequested, a later one
                // clearing it does not cancel the restart.
                restartRequested |= context.RestartRequested;
            }
        }

        if (!restartRequested)
        {
            return;
        }

        // The feature comes from the current request. Outside a request, or without the feature,
        // no restart happens.
        var restartFeature = _httpContextAccessor.HttpContext?.Features.Get<IRestartHostFeature>();

        if (restartFeature == null)
        {
            return;
        }

        await restartFeature.RestartAsync().ConfigureAwait(false);
    }
}
