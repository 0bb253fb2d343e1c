using System;

namespace WellaLioClient
{
    /// <summary>
    /// Settings of a <see cref="FluentClient"/>: the garleLia environment it sends to and the
    /// response timeout in milliseconds (null takes the client's default).
    /// </summary>
    public sealed class Configuration
    {
        public GarleLiaEnvironment Environment { get; set; }

        public int? Timeout { get; set; }

        /// <summary>
        /// The playground environment with the default timeout.
        /// </summary>
        public static Configuration CreateDefault() => new Configuration { Environment = GarleLiaEnvironment.Playground };
    }
}
