/*
 * Runs a web host as a Windows service through a WebHostService subclass that asks the service
 * control manager for extra start time before the host starts. The timeout is converted to whole
 * milliseconds once, in the constructor, and requested in OnStarting.
 */
using System;
using System.ComponentModel;
using System.ServiceProcess;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.WindowsServices;

namespace CyroRex.Portos.API.Extensions
{
    internal static class IWebHostExtensions
    {
        public static void RunAsService(this IWebHost host, TimeSpan startTimeout)
        {
            var webHostService = new CustomWebHostService(host, startTimeout);
            ServiceBase.Run(webHostService);
        }

        [DesignerCategory("Code")]
        internal class CustomWebHostService : WebHostService
        {
            private readonly int startTimeoutMilliseconds;

            public CustomWebHostService(IWebHost host, TimeSpan startTimeout) 
                : base(host)
            {
                // The cast truncates fractional milliseconds.
                startTimeoutMilliseconds = (int) startTimeout.TotalMilliseconds;

                // Anything above 120,000 ms (two minutes) throws, so the service is never created
                // with a longer request.
                if (startTimeoutMilliseconds > 120 * 1000)
                    throw new ArgumentOutOfRangeException("Start timeout must not be greater than two minutes.");
            }

            protected override void OnStarting(string[] args)
            {
                RequestAdditionalTime(startTimeoutMilliseconds);
                base.OnStarting(args);
            }
        }
    }
}
