// Stand-in for the unserved package Microsoft.AspNetCore.Hosting.WindowsServices: only the members this project calls.
using System;
using System.ServiceProcess;

namespace Microsoft.AspNetCore.Hosting.WindowsServices
{
    /// <summary>
    /// Runs a web host as a Windows service: the host starts when the service starts and stops when it stops.
    /// </summary>
    public class WebHostService : ServiceBase
    {
        private readonly IWebHost host;

        public WebHostService(IWebHost host)
        {
            this.host = host ?? throw new ArgumentNullException(nameof(host));
        }

        protected sealed override void OnStart(string[] args)
        {
            OnStarting(args);
            host.Start();
        }

        protected sealed override void OnStop()
        {
            try
            {
                host.StopAsync().GetAwaiter().GetResult();
            }
            finally
            {
                host.Dispose();
            }
        }

        protected virtual void OnStarting(string[] args)
        {
        }
    }
}
