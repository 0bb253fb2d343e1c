/*
 * Sets up SignalR's Newtonsoft JSON protocol so that hub payloads can carry notifications,
 * subscription requests and resource-changed payloads. The resource payload converter is built
 * from the Mappings list and the Serializer held in NotificationServerOptions, which
 * ConfigureNotificationServerOptions fills from the MVC JSON settings.
 */
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Serialization;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Converters;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class ConfigureJsonHubProtocolOptions : IConfigureOptions<NewtonsoftJsonHubProtocolOptions>
    {
        private readonly IOptions<NotificationServerOptions> serializationOptions;

        public ConfigureJsonHubProtocolOptions(IOptions<NotificationServerOptions> notificationServerOptions)
        {
            this.serializationOptions = notificationServerOptions ?? throw new ArgumentNullException(nameof(notificationServerOptions));
        }

        public void Configure(NewtonsoftJsonHubProtocolOptions options)
        {
            var resourcesSerializationOptions = this.serializationOptions.Value.Serialization.Resources;

            // Assigning a new resolver replaces any contract resolver already set on the payload
            // settings.
            var contractResolver = new DefaultContractResolver();
            var typeMappingProvider = new ResourceTypeMappingProvider(resourcesSerializationOptions.Mappings);
            var payloadConverter = new ResourceChangedNotificationPayloadConverter(typeMappingProvider, resourcesSerializationOptions.Serializer);

            options.PayloadSerializerSettings.ContractResolver = contractResolver;
            // The three converters are registered in this order, each through GetOrAdd with a
            // factory. The payload converter itself is built once per Configure call, whether or
            // not its factory is used.
            options.PayloadSerializerSettings.Converters.GetOrAdd(() => NotificationJsonConverter.Instance);
            options.PayloadSerializerSettings.Converters.GetOrAdd(() => NotificationEventSubscriptionRequestBaseJsonConverter.Instance);
            options.PayloadSerializerSettings.Converters.GetOrAdd(() => payloadConverter);
        }
    }
}
