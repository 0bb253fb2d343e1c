using System;

namespace WellaLio.API.Configuration
{
    /// <summary>
    /// Configuration options for an API extension.
    /// </summary>
    public interface IApiExtensionOptions
        : IEquatable<IApiExtensionOptions>, IDeepCloneable<IApiExtensionOptions>
    {
        /// <summary>
        /// Gets or sets a value indicating whether this extension is enabled.
        /// </summary>
        Boolean IsEnabled { get; set; }
    }
}
