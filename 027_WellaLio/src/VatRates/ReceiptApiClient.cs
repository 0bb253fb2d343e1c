using System.Net.Http.Json;
using System.Security.Cryptography.X509Certificates;
using App.Serialization;
using Messages;
using Microsoft.Extensions.Logging;
using DeviceDiscovery;

namespace VatRates;

/// <summary>
/// The NOP server's HTTP API, reached with the cash register's client certificate: its availability, the creation of
/// a payment transaction for an ERP request, and the bank transactions listed for a cash register. The server is
/// trusted by the given server certificates when there are any, else by the platform.
/// </summary>
internal sealed class ReceiptApiClient : IDisposable
{
    private readonly ILogger<ReceiptApiClient> logger;
    private readonly HttpClient httpClient;

    public ReceiptApiClient(ILogger<ReceiptApiClient> logger, ServiceEnvironment environment, X509Certificate2 clientCertificate, X509Certificate2Collection? serverCertificates)
    {
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

        var handler = new HttpClientHandler();
        handler.ClientCertificates.Add(clientCertificate);
        if (serverCertificates is { Count: > 0 })
        {
            handler.ServerCertificateCustomValidationCallback = (_, certificate, chain, _) =>
            {
                chain!.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
                chain.ChainPolicy.CustomTrustStore.AddRange(serverCertificates);
                return certificate is not null && chain.Build(certificate);
            };
        }

        httpClient = new HttpClient(handler, true)
        {
            BaseAddress = new Uri(environment == ServiceEnvironment.Production ? Strings.NopApiProductionUrl() : Strings.NopApiIntegrationUrl()),
        };
    }

    public async Task CheckAvailabilityAsync(CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await httpClient.GetAsync(Strings.NopApiStatusPath(), cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
    }

    public async Task<TransactionInfo> CreateTransactionAsync(ErpRequest request, CancellationToken cancellationToken)
    {
        using HttpResponseMessage response = await httpClient.PostAsJsonAsync(Strings.NopApiTransactionPath(), request, cancellationToken).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<TransactionInfo>(cancellationToken).ConfigureAwait(false))!;
    }

    /// <summary>The bank transactions received for the cash register (the filter narrows nothing the API takes).</summary>
    public async Task<ReceiptCollection> A(string cashRegisterCode, Conversions.ReceiptFilter? filter, CancellationToken cancellationToken)
    {
        logger.LogDebug("Listing the bank transactions of the cash register {CashRegisterCode}.", cashRegisterCode);
        ResponseBody? body = await httpClient.GetFromJsonAsync<ResponseBody>(string.Format(Strings.NopApiTransactionsPath(), cashRegisterCode), cancellationToken).ConfigureAwait(false);
        return new ReceiptCollection(body?.Response ?? new List<BankTransaction>());
    }

    public void Dispose() => httpClient.Dispose();
}
