/*
 * Holds the current product license and raises LicenseChanged whenever the stored instance is
 * replaced. GetLicenseAsync fetches the license through the API client, copies it field by field
 * into a ProductLicenseDto, converts that to a ProductLicense, then stores and returns it.
 * Separately, an interceptor registered on the client inspects responses and resets the license to
 * ProductLicense.Default when an error carries the LicenseExpired code. Both paths go through
 * SetLicense, which raises the event synchronously on the calling thread.
 */
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Models;
using CyroRex.Portos.API;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal sealed class LicenseManager : ILicenseManager
{
    #region Members

    private ProductLicense license = ProductLicense.Default;
    private readonly IPortosClient client;

    #endregion

    #region Events

    /// <summary>
    /// Raised when the license changes.
    /// </summary>
    public event EventHandler<ProductLicense>? LicenseChanged;

    #endregion

    #region Constructors

    public LicenseManager(IPortosClient client)
    {
        ArgumentNullException.ThrowIfNull(client);
        this.client = client;
        // Registering here means expiry errors from any call made through this client reset the
        // license, not only calls made by this class.
        client.AddInterceptor(LicenseExpiredResponseInterceptor);
    }

    #endregion

    #region Main

    private Task<ResponseInterceptorHandleResult> LicenseExpiredResponseInterceptor(ResponseInterceptorContext context, CancellationToken cancellationToken)
    {
        // The comparison with true is needed because the null-conditional chain yields bool?; a
        // missing response or error counts as no expiry.
        if (context.Response?.Error?.HasCode(ErrorCode.LicenseExpired) == true)
        {
            OnLicenseExpired();
        }

        // This result is returned on both paths, so the interceptor only reacts to the error and
        // does not change the outcome based on it.
        return context.CreateUnhandledAsyncResult();
    }

    private void OnLicenseExpired()
    {
        SetLicense(ProductLicense.Default);
    }

    #endregion

    #region Get / Set

    public async Task<ProductLicense> GetLicenseAsync(CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        LicenseDto dto = await client.GetLicenseApi().GetAsync(cancellationToken).ConfigureAwait(false);
        ProductLicenseDto productLicenseDto = new()
        {
            ActivationTime = dto.ActivationTime,
            ExpirationTime = dto.ExpirationTime,
            Features = dto.Features?.Select(i => new ProductLicenseFeatureDto
            {
                ActivationTime = i.ActivationTime,
                ExpirationTime = i.ExpirationTime,
                Name = i.Name,
                ProductSku = i.ProductSku,
                RawValue = i.RawValue
            })
            .ToList()
        };

        productLicenseDto.ShopId = dto.ShopId;
        productLicenseDto.VerificationTime = dto.VerificationTime;
        productLicenseDto.VerificationInterval = dto.VerificationInterval;

        ProductLicense license = productLicenseDto.ToModel();
        SetLicense(license);
        return license;
    }

    private void SetLicense(ProductLicense value)
    {
        // This is a reference check, not a value comparison. A freshly converted license therefore
        // always raises LicenseChanged, even when its contents match. An expiry while the license
        // is already the Default instance raises nothing.
        if (ReferenceEquals(value, license))
            return;

        license = value;
        LicenseChanged?.Invoke(this, value);
    }

    #endregion
}
