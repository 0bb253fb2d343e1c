/*
 * Options setup for MainHub's hub-specific HubOptions; its Configure leaves every setting as it
 * arrives.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Options;
using CyroRex.Portos.Notifications.AspNetCoreSignalR.Server;

namespace CyroRex.Portos.Notifications.AspNetCoreSignalR.Server
{
    public class ConfigureMainHubOptions : IConfigureOptions<HubOptions<MainHub>>
    {
        public ConfigureMainHubOptions()
        {
        }

        public void Configure(HubOptions<MainHub> options)
        {
        }
    }
}
