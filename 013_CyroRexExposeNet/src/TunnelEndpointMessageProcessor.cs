/*
 * Queues incoming tunnel messages and later dispatches each one by its runtime type to the
 * matching handler overload. Each handler receives the shared proxy request processor or the
 * entry's termination callback.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal class TunnelEndpointMessageProcessor
{
    private readonly QueueProcessor<TunnelEndpointMessageQueueEntry> _messageQueueProcessor;
    private readonly TunnelEndpointProxyRequestProcessor _proxyRequestProcessor;
    private readonly TunnelEndpointMessageHandler _messageHandler;
    private readonly ILogger _logger;

    public TunnelEndpointMessageProcessor(
        TunnelEndpointMessageHandler messageHandler,
        TunnelEndpointProxyRequestProcessor proxyRequestProcessor,
        ILogger<TunnelEndpointMessageProcessor> logger)
    {
        // The queue's own cancellation token is ignored. Each message is handled with the
        // termination token carried in its entry.
        _messageQueueProcessor = new QueueProcessor<TunnelEndpointMessageQueueEntry>(
            (entry, _) => ProcessMessageAsync(entry),
            logger);

        _proxyRequestProcessor = proxyRequestProcessor;
        _messageHandler = messageHandler;
        _logger = logger;
    }

    public void Enqueue(TunnelEndpointMessageQueueEntry entry)
    {
        Guard.IsNotNull(entry);

        // A rejected message is only logged and then dropped, and the caller is not told.
        if (!_messageQueueProcessor.TryEnqueue(entry, out _))
        {
            _logger.LogWarning("Failed to enqueue {Message} message", entry.Message.GetType().Name);
        }
    }

    /// <summary>
    /// A message of any other type is logged and completes without action.
    /// </summary>
    private Task ProcessMessageAsync(TunnelEndpointMessageQueueEntry entry)
    {
        switch (entry.Message)
        {
            case TunnelEndpointBeginProxy2EndpointMessage message:
                return _messageHandler.HandleAsync(message, _proxyRequestProcessor, entry.TerminationToken);
            case TunnelEndpointCancelProxyEndpointMessage message:
                return _messageHandler.HandleAsync(message, _proxyRequestProcessor, entry.TerminationToken);
            case TunnelEndpointServerConnectionClosingMessage message:
                return _messageHandler.HandleAsync(message, entry.TryTerminate, entry.TerminationToken);
        }

        _logger.LogInformation("Message {MessageType} was not handled", entry.Message.GetType().Name);

        return Task.CompletedTask;
    }
}
