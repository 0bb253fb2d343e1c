namespace CyroRex.Portos.Notifications.Client.Transports
{
    using System;
    using System.Collections.Generic;
    using Microsoft.AspNetCore.Http.Connections.Client;
    using Microsoft.AspNetCore.SignalR.Client;
    using Microsoft.Extensions.DependencyInjection;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Serialization;
    using CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters;

    /// <summary>
    /// Builds a <see cref="SignalrNotificationTransport"/> to the main hub of the API server, with
    /// the JSON protocol's notification, subscription request and resource payload converters as the server sets them up.
    /// </summary>
    public sealed class SignalrNotificationTransportBuilder
    {
        /// <summary>
        /// The path the API server maps its main hub to.
        /// </summary>
        private const string MainHubPath = "signalr/v1/mainHub";

        private JsonSerializer resourceSerializer = JsonSerializer.CreateDefault();
        private ILoggerFactory loggerFactory;
        private string serverUrl;
        private Action<HttpConnectionOptions> configureHttpConnection;

        /// <summary>
        /// The resource names with their model and DTO types, used to read and write resource payloads.
        /// </summary>
        public ICollection<ResourceTypeMapping> ResourceTypeMappings { get; } = new List<ResourceTypeMapping>();

        public SignalrNotificationTransportBuilder WithResourceSerializer(JsonSerializer serializer)
        {
            this.resourceSerializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            return this;
        }

        public SignalrNotificationTransportBuilder WithLoggerFactory(ILoggerFactory loggerFactory)
        {
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            return this;
        }

        /// <summary>
        /// The API server's address; the hub is reached at its main hub path.
        /// </summary>
        public SignalrNotificationTransportBuilder WithServerUrl(string serverUrl, Action<HttpConnectionOptions> configureHttpConnection)
        {
            if (string.IsNullOrWhiteSpace(serverUrl)) throw new ArgumentException("Server URL is required.", nameof(serverUrl));

            this.serverUrl = serverUrl;
            this.configureHttpConnection = configureHttpConnection;
            return this;
        }

        public INotificationClientTransport Build()
        {
            if (this.serverUrl is null) throw new InvalidOperationException("Server URL is not set.");

            var builder = new HubConnectionBuilder()
                .WithUrl(this.serverUrl.TrimEnd('/') + "/" + MainHubPath, options => this.configureHttpConnection?.Invoke(options))
                .AddNewtonsoftJsonProtocol(options =>
                {
                    options.PayloadSerializerSettings.ContractResolver = new DefaultContractResolver();
                    options.PayloadSerializerSettings.Converters.Add(NotificationEventSubscriptionRequestBaseJsonConverter.Instance);
                    options.PayloadSerializerSettings.Converters.Add(NotificationJsonConverter.Instance);
                    options.PayloadSerializerSettings.Converters.Add(new ResourceChangedNotificationPayloadConverter(new ResourceTypeMappingProvider(this.ResourceTypeMappings), this.resourceSerializer));
                });

            if (this.loggerFactory != null)
                builder.Services.AddSingleton(this.loggerFactory);

            return new SignalrNotificationTransport(builder.Build());
        }
    }
}
