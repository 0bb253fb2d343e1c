/*
 * Registers NWS4 request signing: a date-time provider and the signer as singletons, plus signer
 * options. The options first take their credentials from LicensingClientOptions' public and
 * private keys. The caller's optional configure delegate then runs as a post-configure step, so
 * its changes override those keys. The result is checked with data annotations.
 */
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.Licensing;
using System.ComponentModel;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// <see cref="IServiceCollection"/> extensions.
/// </summary>
[EditorBrowsable( EditorBrowsableState.Never )]
public static class NineDigitExposeNetLicensingHttpApiClientNWS4ServiceCollectionExtensions
{
    public static void AddNWS4RequestMessageSigner(
        this IServiceCollection self,
        Action<NWS4RequestMessageSignerOptions>? configure = null )
    {
        _ = self.AddSingleton<NineDigit.NWS4.IDateTimeProvider, NineDigit.NWS4.DefaultDateTimeProvider>();
        _ = self.AddSingleton<IHttpRequestMessageSigner, NWS4AuthorizationHeaderSigner>();
        _ = self
            .AddOptions<NWS4RequestMessageSignerOptions>()
            .DependsOn<LicensingClientOptions, NWS4RequestMessageSignerOptions>( ( depOpts, opts ) =>
                    opts.Credentials = new ApiCredentials( depOpts.PublicKey, depOpts.PrivateKey ) )
            .PostConfigure( configure ?? ( _ => { } ) )
            .ValidateDataAnnotations();
    }
}
