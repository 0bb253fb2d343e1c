using System.Buffers;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using App.Serialization;
using DeviceDiscovery;
using Messages;
using Microsoft.Extensions.Logging;
using MQTTnet;
using MQTTnet.Protocol;

namespace VatRates;

/// <summary>
/// The NOP server's message broker (MQTT over TLS with the cash register's client certificate): a payment's topic is
/// subscribed when the payment is submitted and unsubscribed once its transfer is handled; every bank transfer
/// published on a subscribed topic is raised to the handlers.
/// </summary>
internal sealed class MessageBroker : IDisposable
{
    private readonly ILogger<MessageBroker> logger;
    private readonly X509Certificate2 clientCertificate;
    private readonly ServiceEnvironment environment;
    private readonly IMqttClient client;
    /// <summary>
    /// Serializes connecting, so two subscriptions arriving at once open only one connection.
    /// </summary>
    private readonly SemaphoreSlim connectLock = new(1, 1);
    private EventHandler<TransactionEventArgs>? received;

    public MessageBroker(ILogger<MessageBroker> logger, X509Certificate2 clientCertificate, ServiceEnvironment environment)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        this.clientCertificate = clientCertificate ?? throw new ArgumentNullException(nameof(clientCertificate));
        this.environment = environment;
        // The handler is attached once to the single client, so it stays in place across
        // reconnects.
        client = new MqttClientFactory().CreateMqttClient();
        client.ApplicationMessageReceivedAsync += OnMessageReceivedAsync;
    }

    /// <summary>Adds a handler of the received transfers.</summary>
    public void A(EventHandler<TransactionEventArgs> handler) => received += handler;

    /// <summary>Removes a handler of the received transfers.</summary>
    public void a(EventHandler<TransactionEventArgs> handler) => received -= handler;

    /// <summary>Subscribes the topic of a submitted payment (connecting first when not connected).</summary>
    public async Task A(string topic, CancellationToken cancellationToken)
    {
        // Connection failures surface as NopClientNetworkException and subscription failures as
        // NopClientException. Cancellation passes through as OperationCanceledException in both.
        await ConnectAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // At-least-once delivery lets the broker send the same transfer more than once, so
            // handlers may see duplicates.
            await client.SubscribeAsync(new MqttClientSubscribeOptionsBuilder().WithTopicFilter(topic, MqttQualityOfServiceLevel.AtLeastOnce).Build(), cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            throw new NopClientException(ex.Message, ex);
        }
    }

    /// <summary>Unsubscribes the topic of a handled payment.</summary>
    public async Task a(string topic, CancellationToken cancellationToken)
    {
        // Skipped while disconnected. Failures here are not wrapped in NopClient exceptions.
        if (client.IsConnected)
            await client.UnsubscribeAsync(new MqttClientUnsubscribeOptionsBuilder().WithTopicFilter(topic).Build(), cancellationToken).ConfigureAwait(false);
    }

    private async Task ConnectAsync(CancellationToken cancellationToken)
    {
        // Acquired before the try, so a cancelled wait never reaches the Release in finally.
        await connectLock.WaitAsync(cancellationToken).ConfigureAwait(false);
        try
        {
            // A caller that waited while another connected returns here without reconnecting.
            if (client.IsConnected)
                return;

            // Every environment other than Production uses the integration broker. server.Port is
            // the URL's port, or the scheme's default when none is written.
            Uri server = new(environment == ServiceEnvironment.Production ? Strings.NopBrokerProductionUrl() : Strings.NopBrokerIntegrationUrl());
            MqttClientOptions options = new MqttClientOptionsBuilder()
                .WithTcpServer(server.Host, server.Port)
                .WithTlsOptions(tls => tls.UseTls().WithClientCertificates(new X509Certificate2Collection(clientCertificate)))
                .Build();

            await client.ConnectAsync(options, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            throw new NopClientNetworkException(ex.Message, ex);
        }
        finally
        {
            connectLock.Release();
        }
    }

    private Task OnMessageReceivedAsync(MqttApplicationMessageReceivedEventArgs args)
    {
        // Copied into an array, which goes to the handlers as the raw bytes next to the parsed
        // transfer.
        byte[] rawData = args.ApplicationMessage.Payload.ToArray();
        try
        {
            BankTransaction transaction = JsonSerializer.Deserialize<BankTransaction>(rawData)!;
            received?.Invoke(this, new TransactionEventArgs(args.ApplicationMessage.Topic, transaction, rawData));
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "The message received on the topic {Topic} is not a bank transaction.", args.ApplicationMessage.Topic);
        }

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        client.Dispose();
        connectLock.Dispose();
    }
}
