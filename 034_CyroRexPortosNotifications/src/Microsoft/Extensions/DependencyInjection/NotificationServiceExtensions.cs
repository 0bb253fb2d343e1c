/*
 * Registers and mounts the notification server. AddNotifications wires the options, the
 * notification services, the SignalR transport, the user id provider, and SignalR with the
 * Newtonsoft JSON protocol. UseNotifications maps MainHub behind routing and authorization. The
 * options setup classes registered here read NotificationServerOptions, so they see the user's
 * configuration.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server.Models;
using CyroRex.Portos.Notifications.Server;
using System;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class NotificationServiceExtensions
    {
        public static IServiceCollection AddNotifications(this IServiceCollection services, Action<NotificationServerOptions> configure)
        {
            if(configure is null)
            {
                throw new ArgumentNullException(nameof(configure));
            }

            services.Configure<NotificationServerOptions>(opts =>
            {
                // Default mappings are added first so that the user's configure action can add to
                // them or change them.
                opts.Serialization.Resources.AddDefaultMappings();
                configure(opts);
            });

            // All of these are singletons, so one notification service and one transport are
            // shared by the hub, the web API adapter and every connection.
            services.AddSingleton<INotificationServerService, NotificationServerService>();
            services.AddSingleton<INotificationServerServiceTransport, MainHubNotificationServerServiceTransport>();
            services.AddSingleton<INotificationService, global::CyroRex.Portos.Notifications.Server.AspNetWebApi.Core.NotificationService>();
            services.AddSingleton<IUserIdProvider>(new UserIdProvider());

            // Ordering of the IConfigureOptions<NotificationServerOptions> is important here
            services.AddSingleton<IConfigureOptions<NotificationServerOptions>, ConfigureNotificationServerOptions>();
            services.AddSingleton<IConfigureOptions<NewtonsoftJsonHubProtocolOptions>, ConfigureJsonHubProtocolOptions>();
            services.AddSingleton<IConfigureOptions<HubOptions<MainHub>>, ConfigureMainHubOptions>();
            services.AddSingleton<IConfigureOptions<HubOptions>, ConfigureHubOptions>();

            services.AddSignalR() // IOptions<HubOptions> arrives first
                    .AddNewtonsoftJsonProtocol() // IOptions<NewtonsoftJsonHubProtocolOptions> arrives second
                    .AddHubOptions<MainHub>(opts => // IOptions<HubOptions<THub>>
                    {
                        // Detailed errors for MainHub follow Connection.EnableDetailedErrors, as
                        // ConfigureMainHubOptions sets them; nothing here overrides them.
                    });

            return services;
        }

        public static IApplicationBuilder UseNotifications(this IApplicationBuilder app)
        {
            // Authorization sits between routing and endpoints so that it can see the hub endpoint
            // and enforce its Authorize policy.
            app.UseRouting().UseAuthorization().UseEndpoints(builder =>
            {
                // Clients connect to MainHub at this path.
                builder.MapHub<MainHub>("/signalr/v1/mainHub");
            });

            return app;
        }
    }
}
