/*
 * Registers LicensingClient as a singleton along with its options. TryAddSingleton keeps an
 * existing registration, so calling this twice adds no second client. The client also needs an
 * IHttpRequestMessageSigner, which AddNWS4RequestMessageSigner provides.
 */
using Microsoft.Extensions.DependencyInjection.Extensions;
using CyroRex.Expose.Net.Licensing;
using System.ComponentModel;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// <see cref="IServiceCollection"/> extensions.
/// </summary>
[EditorBrowsable( EditorBrowsableState.Never )]
public static class NineDigitExposeNetLicensingHttpApiClientServiceCollectionExtensions
{
    /// <summary>
    /// Registers a <see cref="LicensingClient"/> singleton in the <see cref="IServiceCollection"/>.
    /// </summary>
    public static void AddExposeLicensingClient(
            this IServiceCollection self,
            Action<LicensingClientOptions>? configure = null )
    {
        self.TryAddSingleton<LicensingClient>();
        var optionsBuilder = self
            .AddOptions<LicensingClientOptions>();

        // Without a delegate, the options are left to other configuration sources.
        if ( configure != null )
            _ = optionsBuilder.Configure( configure );
    }
}
