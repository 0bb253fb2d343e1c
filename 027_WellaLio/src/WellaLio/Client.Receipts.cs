using System.Diagnostics;
using App.Serialization;
using GarleLia.Results;
using Messages;
using ReceiptMapping;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Printing;
using WellaLio.Core.Services;
using IPrinter = App.Serialization.IPrinter;

namespace WellaLio;

public sealed partial class Client
{
    /// <summary>
    /// Registers a validated receipt the way RegisterLocationAsync registers a location: the request, numbered with
    /// the next receipt number of its cash register, is stored before it is sent; a timeout or network failure
    /// queues it for a retry, an e-Kasa answer is stored and a refusal locks the client for that cash register.
    /// The receipt is then printed on the printer of the print context. Runs under the registration lock.
    /// </summary>
    private async Task<RegisterReceiptResult> RegisterReceiptCoreAsync(RegisterReceiptRequest request, RegisterReceiptPrintContext printContext, DateTimeOffset now, CancellationToken cancellationToken)
    {
        EnsureEnvironmentAllowed(request);
        ThrowIfDisposed();

        Stopwatch stopwatch = Stopwatch.StartNew();
        ORPCode cashRegisterCode = request.Data.CashRegisterCode;

        try
        {
            RunProcessingLoop(false);
            QueueProcessor.ProcessQueue();

            cancellationToken.ThrowIfCancellationRequested();

            ThrowIfClientLocked(cashRegisterCode);

            IPrinter printer = PrinterProvider.GetPrinter(printContext.PrinterName);
            Subject subject = await SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            SWID swid = await ProductInfoProvider.GetSwidAsync(cancellationToken).ConfigureAwait(false);

            // The number is taken for this register and period; it is spent once the request is stored and
            // released on every other way out.
            IReceiptNumberToken receiptNumber = await ReceiptNumberProvider.FindReceiptNumberTokenAsync(new ReceiptNumberSelector(cashRegisterCode, now), cancellationToken).ConfigureAwait(false);

            try
            {
                ReceiptRegistrationRequest data = request.CreateRegistrationRequest(swid, Guid.NewGuid(), receiptNumber.Id.Number, now, subject);

                IOperation<ReceiptRegistrationResult> operation = GarleLiaClient.RegisterReceipt(data, subject.Certificate.Export());

                string externalId = ((IVersionProvider)operation).GetVersion();

                ReceiptRegistrationRequestRecord requestRecord = new ReceiptRegistrationRequestRecord(data, externalId);

                try
                {
                    await Repository.SubmitReceiptRegistrationAsync(requestRecord, cancellationToken).ConfigureAwait(false);
                }
                catch (DuplicateRegistrationRequestExternalIdStorageException)
                {
                    // A repeat of the same receipt returns the stored registration; anything else rethrows.
                    if (await FindRegistrationAsync(cashRegisterCode, requestRecord.Request.ExternalId, cancellationToken).ConfigureAwait(false) is RegisterReceiptResult receiptResult && receiptResult.Request.Data.ToReceiptBase().Equals(request.Data))
                    {
                        return receiptResult;
                    }

                    throw;
                }

                await receiptNumber.ApplyAsync(CancellationToken.None).ConfigureAwait(false);

                OperationResult<ReceiptRegistrationResult> result = null;

                try
                {
                    result = await operation.ExecuteAsync(cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogReceiptRegistrationFailure(data, ex);

                    if (!(ex is TimeoutException || ex is NetworkException || ex is GarleLiaRegistrationException garleLiaRegistrationException && garleLiaRegistrationException.HasGarleLiaErrorCode(GarleLiaErrorCode.Other)))
                    {
                        throw;
                    }
                }

                DateTimeOffset finishedAt = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                RegisterReceiptResult registered;

                if (result != null)
                {
                    ReceiptRegistrationResponseRecord responseRecord = CreateLocationResponseRecord(finishedAt, data.Header.UUID, result);

                    await Repository.SubmitReceiptRegistrationResponseAsync(responseRecord, cancellationToken).ConfigureAwait(false);

                    if (result.IsSuccessful == false)
                    {
                        StoreFailedRegistration((RegistrationRequest)data, result.Error.GarleLiaError);
                    }

                    registered = RegisterReceiptResult.Create(new ReceiptRegistrationRecordExchange(requestRecord, responseRecord));
                }
                else
                {
                    stopwatch.Stop();

                    await DelayProcessingAsync(stopwatch.Elapsed, cancellationToken).ConfigureAwait(false);

                    registered = RegisterReceiptResult.Create(data);

                    QueueReceiptRegistration(swid, finishedAt, data);
                }

                try
                {
                    await printer.PrintReceiptAsync(new PrintDocument(subject.Identity, data, result?.Result), printContext.Options, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception cause)
                {
                    throw new PrintReceiptException(Strings.UnableToPrintReceipt, printContext.PrinterName, receiptNumber.Id, data.ExternalId, cause);
                }

                return registered;
            }
            finally
            {
                receiptNumber.TryRelease();
            }
        }
        finally
        {
            TryProcessUnprocessedRequests(false, cashRegisterCode);
        }
    }

    /// <summary>
    /// Sends a (queued) receipt registration request, as ExecuteLocationRegistrationAsync sends a location: the request
    /// and the answer are stored, a refusal locks the client, and an error is thrown once both are stored.
    /// </summary>
    private async Task<ReceiptRegistrationResult> SubmitReceiptRegistrationAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
    {
        Subject subject = await SubjectProvider.GetAsync(request.Data.CashRegisterCode, cancellationToken).ConfigureAwait(false);

        IOperation<ReceiptRegistrationResult> operation = GarleLiaClient.RegisterReceipt(request, subject.Certificate.Export());

        await Repository.SubmitReceiptRegistrationAsync(new ReceiptRegistrationRequestRecord(request, ((IVersionProvider)operation).GetVersion()), cancellationToken).ConfigureAwait(false);

        OperationResult<ReceiptRegistrationResult> result = await operation.ExecuteAsync(cancellationToken).ConfigureAwait(false);

        DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

        await Repository.SubmitReceiptRegistrationResponseAsync(CreateLocationResponseRecord(now, request.Header.UUID, result), cancellationToken).ConfigureAwait(false);

        if (result.IsSuccessful == false)
        {
            StoreFailedRegistration((RegistrationRequest)request, result.Error.GarleLiaError);
        }

        ResultChecker.ThrowIfError(result);

        return result.Result;
    }

    /// <summary>
    /// The PDF of a stored receipt, remade from its stored request and answer with the receipt layouts and the PDF
    /// adapter of the configured printers, for the identity valid when the receipt was stored.
    /// </summary>
    private async Task<Stream> CreateRemadePdfReceiptStreamAsync(ReceiptRegistrationRecordExchange recordExchange, CancellationToken cancellationToken)
    {
        ReceiptRegistrationRequestRecord record = recordExchange.RequestRecord;
        Identity identity = await IdentityManager.GetSingleIdentityAsync(new SingleIdentityFilter(record.Request.Data.CashRegisterCode, new DateTimeOffsetRange(record.CreateDate)), cancellationToken).ConfigureAwait(false);
        var document = new PrintDocument(identity, record.Request, recordExchange.ResponseRecord?.Response.Result);
        App.Printing.ReceiptDocumentFragment fragment = new App.Printing.DocumentWriterFactoryProvider(configuration.Printers).CreateReceiptFactory(record.Request.Data.ReceiptType).Render(document);

        var stream = new MemoryStream();
        await CreatePrinterAdapter(configuration.Printers).Render(fragment).WriteToAsync(stream, cancellationToken).ConfigureAwait(false);
        stream.Position = 0;
        return stream;
    }
}
