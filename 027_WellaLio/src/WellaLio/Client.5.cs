using CashRegisterCache;
using Microsoft.Extensions.Logging;

using Assertions;
using Conversions;
using Messages;
using ReceiptMapping;
using VatRates;


using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// Poskytuje spôsob, ako komunikovať so systémom garleLia.
/// </summary>
public sealed partial class Client : IDisposable
{
    private async Task VerifyLicenseAsync(CancellationToken cancellationToken)
    {
        ThrowIfDisposed();

        await VerifyLicenseCoreAsync(true, cancellationToken).ConfigureAwait(false);
    }

    private async Task RefreshProcessingStateAsync(CancellationToken cancellationToken)
    {
        ThrowIfDisposed();

        await SetProcessingStateAsync(false, cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Asynchrónne nájde záznam o evidencii tržby podľa predloženého filtra.
    /// </summary>
    /// <param name="filter">
    /// Hľadaný filter.
    /// </param>
    /// <param name="cancellationToken">
    /// Token na zrušenie operácie.
    /// </param>
    /// <returns>
    /// Výmena záznamu o evidencii tržby alebo chyba spočívajúca v tom, že daná účtenka nebola nájdená.
    /// </returns>
    /// <exception cref="ReceiptNotFoundException">Účtenka nebola nájdená.</exception>
    public async Task<ReceiptRegistrationRecordExchange> GetReceiptRegistrationRecordExchangeAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        var result = await GetReceiptRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(false);
        // A null lookup result is reported as ReceiptNotFoundException, never returned.
        if (result == null)
        {
            throw new ReceiptNotFoundException(Resources.ResourceStrings.Exception_ReceiptNotFound);
        }

        return result;
    }

    /// <summary>
    /// Asynchrónne nájde dokument tržby evidovaný v garleLia podľa predloženého filtra.
    /// </summary>
    /// <param name="filter">
    /// Hľadaný filter.
    /// </param>
    /// <param name="cancellationToken">
    /// Token na zrušenie operácie.
    /// </param>
    /// <returns>
    /// Prúd obsahujúci dokument tržby alebo chyba spočívajúca v tom, že daný dokument nebol nájdený.
    /// </returns>
    /// <exception cref="ArgumentNullException">Filter nebol zadaný.</exception>
    /// <exception cref="FileNotFoundException">Dokument tržby nebol nájdený.</exception>
    public async Task<Stream> GetReceiptDocumentAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter == null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        var receiptFilter = filter.ToReceiptFilter();

        // Without a receipt id, the receipt is looked up to fill Id, ExternalId and the receipt
        // number. Lookup errors other than cancellation are only logged, and the original filter
        // is used.
        if (!receiptFilter.TryGetReceiptId(out _))
        {
            try
            {
                var receipt = await FindReceiptAsync(filter, cancellationToken).ConfigureAwait(false);
                if (receipt != null)
                {
                    receiptFilter = receiptFilter with
                    {
                        Id = receipt.Request.Id,
                        ExternalId = receipt.Request.ExternalId,
                        ReceiptNumberId = receipt.Request.Data.ToReceiptNumberId()
                    };
                }
            }
            catch (Exception exception) when (exception is not OperationCanceledException)
            {
                Logger.LogWarning(exception, "Attempt to find a receipt for the document retrieval, using the filter '{0}', failed.", filter);
            }
        }

        var result = await DocumentStorage.OpenReadAsync(receiptFilter, cancellationToken).ConfigureAwait(false);
        // A null stream from storage becomes FileNotFoundException.
        return result ?? throw new FileNotFoundException();
    }

#if CLIENT_SECOND_COPY // GetPrinterStatusAsync is built once, from its fuller copy in Client.2.cs.
    private async Task<PrinterStatus> GetPrinterStatusAsync(CancellationToken cancellationToken)
    {
        var status = await GetPrinterStatusInfoAsync(cancellationToken).ConfigureAwait(false);
        return status.State;
    }
#endif

    private async Task SetProcessingStateAsync(bool isRepeating, CancellationToken cancellationToken)
    {
        // Cancellation from either the caller or the client-wide source aborts both the wait for
        // the lock and the work done under it.
        using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cancellationSource.Token);

        using (await connectionWatcher.AcquireAsync(linkedTokenSource.Token).ConfigureAwait(false))
        {
            var previousState = queueItemsSecondary;
            // This runs only from NotStarted. While InProgress or after Completed, later calls
            // return without doing any work.
            if (queueItemsSecondary != ConnectionState.NotStarted)
            {
                return;
            }

            queueItemsSecondary = ConnectionState.InProgress;

            try
            {
                // The repository's registration list holds the failed registrations only.
                var failedRecords = await Repository.GetAllRegistrationsAsync(linkedTokenSource.Token).ConfigureAwait(false);
                foreach (var record in failedRecords)
                {
                    StoreFailedRegistration(record.RequestRecord.Request, record.ResponseRecord.Response.Error);
                }

                if (isRepeating)
                {
                    try
                    {
                        await LoadRegisterTokensAsync(linkedTokenSource.Token).ConfigureAwait(false);
                    }
                    catch (Exception exception)
                    {
                        Logger.LogError(exception, Strings.ProcessingStateUpdateFailed());
                    }
                }

#if REPOSITORY_REMOVES_FAILED_RECORDS // No repository holds a removal of failed records (the repositories list the latest failed registrations from their index).
                try
                {
                    // A removal failure is only logged, so the state can still become Completed
                    // while failed records remain stored.
                    await Repository.RemoveFailedRecordsAsync(linkedTokenSource.Token).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Logger.LogError(exception, Strings.FailedRecordsRemovalFailed());
                }
#endif

                try
                {
                    var subjectProvider = SubjectProvider;
                    if (subjectProvider is SubjectCacheProvider asyncSubjectProvider)
                    {
                        await asyncSubjectProvider.RefreshAsync(linkedTokenSource.Token).ConfigureAwait(false);
                    }
                }
                catch
                {
                }

                // Completed is set only when the state is still InProgress. Any other value is
                // left as it is.
                if (queueItemsSecondary == ConnectionState.InProgress)
                {
                    queueItemsSecondary = ConnectionState.Completed;
                }
            }
            catch
            {
                // On any failure the state goes back to its previous value, which is NotStarted
                // here, so a later call runs the whole sequence again. The exception still reaches
                // the caller.
                queueItemsSecondary = previousState;
                throw;
            }
        }
    }

    private async Task VerifyLicenseCoreAsync(bool isRepeating, CancellationToken cancellationToken)
    {
        ThrowIfDisposed();

        using (LinkCancellation(out var linkedToken, cancellationToken))
        using (await queueWatcher.AcquireAsync(linkedToken).ConfigureAwait(false))
        {
            // With isRepeating the pending requests are cancelled again even after Completed.
            // Without it they are cancelled only from NotStarted.
            if (isRepeating || queueItemsPrimary == ConnectionState.NotStarted)
            {
                var previousState = queueItemsPrimary;

                try
                {
                    queueItemsPrimary = ConnectionState.InProgress;
                    await CancelPendingRequestsAsync(linkedToken).ConfigureAwait(false);
                    queueItemsPrimary = ConnectionState.Completed;
                }
                catch
                {
                    // The previous state is restored on any failure, including cancellation, so a
                    // later call can retry.
                    queueItemsPrimary = previousState;
                    throw;
                }
            }
        }
    }

    private async Task LoadRegisterTokensAsync(CancellationToken cancellationToken)
    {
        ThrowIfDisposed();

        var pointers = await GetRecordExchangePointersAsync(cancellationToken).ConfigureAwait(false);
        // Tokens are built oldest request first, so they are added in that order.
        var tokens = pointers
            .OrderBy(pointer => pointer.Request.Context.CreateDate)
            .Select(CreateRegisterToken)
            .ToReadOnlyCollection();

        // A cancelled call stops here, before the shared collection is touched.
        cancellationToken.ThrowIfCancellationRequested();

        lock (registerTokens.SyncRoot)
        {
            // ToArray finishes the filtering before any Add, so tokens added in this loop cannot
            // change which tokens pass IsTokenAvailable.
            foreach (var token in tokens.Where(IsTokenAvailable).ToArray())
            {
                registerTokens.Enqueue(token);
            }
        }
    }
}
