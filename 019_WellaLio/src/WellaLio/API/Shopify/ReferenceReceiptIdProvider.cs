/*
 * Looks up the receipt of the original sale for a Shopify external ID. It filters by the
 * configured cash register code, and throws InvalidOperationException when the client finds no
 * record. A successful registration yields the response's receipt ID; otherwise the OKP from the
 * stored request data is used.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using ShopifySharp;

namespace WellaLio.API.Shopify;

internal sealed class ReferenceReceiptIdProvider : IReferenceReceiptIdProvider
{
    private readonly WellaLio.Client _client;
    private readonly IOptionsMonitor<ShopifyOptions> _options;

    public ReferenceReceiptIdProvider(WellaLio.Client client, IOptionsMonitor<ShopifyOptions> options)
    {
        _client = client;
        _options = options;
    }

    public async Task<ReferenceReceiptId> GetReferenceReceiptIdAsync(ID externalId, CancellationToken cancellationToken)
    {
        var filter = new SingleReceiptRegistrationFilter(_options.CurrentValue.GetCashRegisterCode(), externalId);
        var result = await _client.FindReceiptAsync(filter, cancellationToken) ?? throw new InvalidOperationException("Pôvodný doklad nebol nájdený.");

        // A null IsSuccessful is treated as false, so the OKP path is taken.
        return result.IsSuccessful.GetValueOrDefault() switch
        {
            false => ReferenceReceiptId.Create(result.Request.Data.OKP),
            true => ReferenceReceiptId.Create(result.Response.Data!.Id),
        };
    }
}
