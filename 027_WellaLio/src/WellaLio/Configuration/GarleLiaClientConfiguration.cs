using System;
using WellaLio.Core.Helpers;

namespace WellaLio.Configuration
{
    public sealed record GarleLiaClientConfiguration
    {
        public const int DefaultTimeout = 10_000;

        private int timeout;

        public GarleLiaClientConfiguration()
        {
            Timeout = DefaultTimeout;
        }

        public GarleLiaClientConfiguration(GarleLiaClientConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            Environment = configuration.Environment;
            Timeout = configuration.Timeout;
            ServiceUrl = configuration.ServiceUrl;
        }

        /// <summary>
        /// Null allows every environment.
        /// </summary>
        public GarleLiaEnvironment? Environment { get; set; }

        /// <summary>
        /// The address of the e-Kasa service to use instead of the environment's own (e.g. a service on this machine); null uses the environment's.
        /// </summary>
        public Uri? ServiceUrl { get; set; }

        public int Timeout
        {
            get => timeout;
            set
            {
                // Only Timeout.Infinite (-1) or 2000 ms and above are accepted. For example, 0 and
                // 1999 throw. The default is 10_000 ms.
                if ((value != System.Threading.Timeout.Infinite) && (value < 2000))
                    throw new ArgumentOutOfRangeException(nameof(value));

                timeout = value;
            }
        }
    }
}
