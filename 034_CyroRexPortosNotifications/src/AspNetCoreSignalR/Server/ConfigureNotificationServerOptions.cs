/*
 * Fills the Serializer of the resource serialization options from the MVC Newtonsoft JSON
 * settings, so resource payloads sent through SignalR use the same serializer settings as MVC.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class ConfigureNotificationServerOptions : IConfigureOptions<NotificationServerOptions>, IPostConfigureOptions<NotificationServerOptions>
    {
        private readonly IOptions<MvcNewtonsoftJsonOptions> mvcJsonOptions;

        public ConfigureNotificationServerOptions(IOptions<MvcNewtonsoftJsonOptions> mvcJsonOptions)
        {
            this.mvcJsonOptions = mvcJsonOptions ?? throw new ArgumentNullException(nameof(mvcJsonOptions));
        }

        public void Configure(NotificationServerOptions options)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // This class is registered after the services.Configure call in AddNotifications, so
            // it runs after the user's configure action and replaces any Serializer set there.
            options.Serialization.Resources.Serializer = JsonSerializer.Create(this.mvcJsonOptions.Value.SerializerSettings);
        }

        public void PostConfigure(string name, NotificationServerOptions options)
        {
        }
    }
}
