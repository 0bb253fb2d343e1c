/*
 * Top-level client settings. Logging defaults to the no-op NullLoggerFactory, and the API and
 * notification sections are getter-only objects that are configured in place.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace CyroRex.Portos.ApiClient;

public class PortosClientOptions
{
    public ILoggerFactory LoggerFactory { get; set; } = NullLoggerFactory.Instance;

    public PortosClientApiOptions Api { get; } = new PortosClientApiOptions();

    public PortosClientNotificationsOptions Notifications { get; } = new PortosClientNotificationsOptions();
}
