using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Assertions;
using GarleLia.Results;
using Messages;
using VatRates;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Services;
using IPrinter = App.Serialization.IPrinter;

namespace WellaLio;

public sealed partial class Client : IDisposable
{
    #region Receipt printing for consumer side by receipt id or record filters

    public async Task<PrintResult> PrintReceiptCopyAsync(ReceiptId receiptId, CancellationToken cancellationToken)
    {
        SingleReceiptRegistrationFilter filter = SingleReceiptRegistrationFilter.Create(receiptId);

        return await PrintReceiptCopyAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    public async Task<PrintResult> PrintReceiptCopyAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter is null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        // The copy is printed from the stored request record, not from the response.
        ReceiptRegistrationRecordExchange recordExchange = await FetchReceiptRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        return await PrintRegistrationRecordAsync(recordExchange.RequestRecord, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

#if CLIENT_SECOND_COPY // PrintRegistrationRecordAsync is built once, from its fuller copy in Client.6.cs.
    private async Task<PrintResult> PrintRegistrationRecordAsync(ReceiptRegistrationRequestRecord requestRecord, CancellationToken cancellationToken)
    {
        if (requestRecord is null)
        {
            throw new ArgumentNullException(nameof(requestRecord));
        }

        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        IPrinter printer = this.PrinterProvider.GetPrinter();

        return await printer.PrintAsync(requestRecord, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }
#endif

    #endregion

    #region ProcessUnprocessedRequests

    public void BeginProcessUnprocessedRequests(ORPCode cashRegisterCode)
    {
        this.ProcessRequestsInBackground(true, cashRegisterCode);
    }

    private void ProcessRequestsInBackground(bool forceRefresh, ORPCode cashRegisterCode)
    {
        this.ThrowIfDisposed();

        CancellationToken cancellationToken = this.cancellationSource.Token;

        // Fire-and-forget: the caller does not wait. The client token goes to Task.Run, so a
        // client that is already cancelled never starts the work.
        Task.Run(async () =>
        {
            await this.SetProcessingStateAsync(forceRefresh, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            this.SetProcessingState(false, cashRegisterCode);
        }, cancellationToken);
    }

    public async Task ProcessUnprocessedRequestsAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        await this.SetProcessingStateAsync(false, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        this.SetProcessingState(false, cashRegisterCode);
    }

    private void SetProcessingState(bool waitOnPrematureShutdown, ORPCode cashRegisterCode = null)
    {
        this.ThrowIfDisposed();
        // This overwrites the code kept from any earlier call, and null is stored when none is
        // given. MatchesCurrentCashRegister compares tokens against this value.
        this.cashRegisterCode = cashRegisterCode;
        this.QueueProcessor.ProcessQueueCore(waitOnPrematureShutdown);
    }

    #endregion

    #region HeartBeat

    /// <summary>
    /// This never throws. A client disposed before the check returns false, and so does one
    /// disposed between the check and the call, through the ObjectDisposedException catch. Every
    /// other error is logged and reported as false.
    /// </summary>
    private bool TryProcessUnprocessedRequests(bool initializing, ORPCode cashRegisterCode)
    {
        if (IsDisposed)
        {
            return false;
        }

        try
        {
            this.ProcessRequestsInBackground(initializing, cashRegisterCode);
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, Strings.ClientHeartBeatException());
            return false;
        }
    }

    private void RunProcessingLoop(bool forceRefresh)
    {
        this.ThrowIfDisposed();

        CancellationToken cancellationToken = this.cancellationSource.Token;

        Task.Run(async () =>
        {
            await this.SetProcessingStateAsync(forceRefresh, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            this.SetProcessingState(false);
        }, cancellationToken);
    }

    #endregion

    #region Register

    private void EnsureEnvironmentAllowed(RegisterRequest request)
    {
        GarleLiaEnvironment environment = EnvironmentExtensions.ToEnvironment(request.Data.CashRegisterCode.GetEnvironment());

        // Unsupported storage is allowed only in the Playground environment. Every other
        // environment rejects it.
        if (!StorageSupportChecker.IsSupported(this.Repository.StorageModel) && environment != GarleLiaEnvironment.Playground)
        {
            throw new StorageForbiddenGarleLiaEnvironmentException(environment);
        }
    }

    #endregion

    #region DelayProcessingAsync

    private async Task DelayProcessingAsync(TimeSpan timeout, CancellationToken cancellationToken)
    {
        try
        {
            // Task.Delay throws when cancelled. Swallowing that makes a cancelled delay end like
            // an elapsed one.
            await Task.Delay(timeout, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (TaskCanceledException)
        {
        }
    }

    #endregion

    #region Record exchange lookup

#if CLIENT_SECOND_COPY // GetReceiptRecordExchangeAsync is built once, from its fuller copy in Client.4.cs.
    private async Task<ReceiptRegistrationRecordExchange> GetReceiptRecordExchangeAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        if (filter is null)
        {
            throw new ArgumentNullException(nameof(filter));
        }

        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        return await this.Repository.TryGetReceiptRegistrationRecordAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }
#endif

    private async Task<ReceiptRegistrationRecordExchange> FetchReceiptRecordExchangeAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
    {
        ReceiptRegistrationRecordExchange recordExchange = await this.GetReceiptRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        // A lookup that finds nothing becomes ReceiptNotFoundException here, so callers never
        // receive null.
        if (recordExchange is null)
        {
            throw new ReceiptNotFoundException(filter);
        }

        return recordExchange;
    }

#if CLIENT_SECOND_COPY // GetRegisterResultAsync is built once, from its fuller copy in Client.4.cs.
    private async Task<RegisterResult> GetRegisterResultAsync(RegistrationFilter filter, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        RegistrationRecordExchange recordExchange = await this.Repository.FindRegistrationRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        // Returns null when no record matches the filter.
        return recordExchange is null ? null : RegisterResult.Create(recordExchange);
    }
#endif

    #endregion

    #region Printer

    public Task<OpenDrawerResult> OpenDrawerAsync(CancellationToken cancellationToken)
    {
        return OpenDrawerAsync(default(DrawerPin?), cancellationToken);
    }

    public Task<OpenDrawerResult> OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
    {
        return PrinterProvider.GetPrinter().OpenDrawerAsync(pin, cancellationToken);
    }

    public async Task<PrinterStatus> GetPrinterStatusAsync(CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        IPrinter printer = this.PrinterProvider.GetPrinter();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        try
        {
            return (await printer.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false)).Status;
        }
        catch (TimeoutException)
        {
            return PrinterStatusInfo.Offline.Status;
        }
        catch (WebException webException)
        {
            // A WebException that maps to a registration error is thrown in that form. Otherwise
            // "throw;" rethrows the original and keeps its stack trace.
            GarleLiaRegistrationException registrationException = webException.ToGarleLiaRegistrationException();

            if (registrationException != null)
            {
                throw registrationException;
            }

            throw;
        }
    }

    public Task<PrinterInfo> GetPrinterInfoAsync(PrinterName printerName, CancellationToken cancellationToken)
    {
        return this.PrinterProvider.GetPrinter(printerName).GetInfoAsync(cancellationToken);
    }

    public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
    {
        return this.PrinterProvider.GetPrinter().GetStatusAsync(cancellationToken);
    }

    public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(PrinterName printerName, CancellationToken cancellationToken)
    {
        return this.PrinterProvider.GetPrinter(printerName).GetStatusAsync(cancellationToken);
    }

#if CLIENT_SECOND_COPY // PrintTextAsync is built once, from its fuller copy in Client.6.cs (it prints through the printer contract).
    #region PrintTextAsync

    public async Task<PrintResult> PrintTextAsync(TextPrintContext printContext, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        IPrinter printer = this.PrinterProvider.GetPrinter();

        PrinterStatus printerStatus = await printer.GetStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        // PrinterStatus is checked as flags, so Online together with other bits still allows
        // printing. When the printer is not online, nothing is written.
        if (printerStatus.HasFlag(PrinterStatus.Online))
        {
            await printer.WriteAsync(printContext, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            return PrintResult.AllPartsSuccessfullyPrinted;
        }

        return PrintResult.NotAllPartsSuccessfullyPrinted;
    }

    #endregion
#endif

    public async Task<Stream> GetPdfReceiptStreamAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken = default)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        // A null filter is rejected inside the lookup. The PDF is built from the stored response
        // result.
        ReceiptRegistrationRecordExchange recordExchange = await this.FetchReceiptRecordExchangeAsync(filter, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

        return await CreateRemadePdfReceiptStreamAsync(recordExchange, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    #endregion

    #region Registration failure logging

    private void LogReceiptRegistrationFailure(ReceiptRegistrationRequest request, Exception exception)
    {
        // Receipt timeouts are logged as warnings and every other receipt failure as an error. The
        // caller rethrows after logging.
        if (exception is TimeoutException)
        {
            Logger.LogWarning(exception, Strings.ClientReceiptRegistrationTimeoutWarning(), request.Header.UUID, (string)request.Data.CashRegisterCode);
            return;
        }

        Logger.LogError(exception, Strings.ClientReceiptRegistrationException(), request.Header.UUID, (string)request.Data.CashRegisterCode);
    }

    private void LogLocationRegistrationFailure(LocationRegistrationRequest request, Exception exception)
    {
        // Location failures are logged as warnings whether or not they timed out.
        if (exception is TimeoutException)
        {
            Logger.LogWarning(exception, Strings.ClientLocationRegistrationTimeoutWarning(), request.Header.UUID, (string)request.Data.CashRegisterCode);
            return;
        }

        Logger.LogWarning(exception, Strings.ClientLocationRegistrationException(), request.Header.UUID, (string)request.Data.CashRegisterCode);
    }

    #endregion

    #region Queue management

    #region AddRegisterToken

    private void AddRegisterToken(RegisterToken token, bool initializing)
    {
        if (token is null)
        {
            throw new ArgumentNullException(nameof(token));
        }

        this.ThrowIfDisposed();

        // Enqueue and the processing kick share one lock, so a token cannot be enqueued twice
        // while the queue is being loaded. Processing starts only when Enqueue reports the token
        // as added during initialization. SetProcessingState is passed null here, which also
        // clears the stored cash register code.
        lock (this.registerTokens.SyncRoot)
        {
            var added = this.registerTokens.Enqueue(token);

            if (added && initializing)
            {
                this.SetProcessingState(false, null);
            }
        }
    }

    #endregion
    #region InitializeQueueAsync

    public async Task InitializeQueueAsync(CancellationToken cancellationToken)
    {
        await this.SetProcessingStateAsync(false, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

#if CLIENT_SECOND_COPY // SetProcessingStateAsync is built once, from its fuller copy in Client.5.cs.
    /// <summary>
    /// Loads the stored pointers that are still in the processing queue and wraps each in a token.
    /// An empty list adds nothing and starts no processing.
    /// </summary>
    private async Task SetProcessingStateAsync(bool initializing, CancellationToken cancellationToken)
    {
        using IDisposable link = this.LinkCancellation(out CancellationToken linkedToken, cancellationToken);

        IReadOnlyList<IRegistrationRecordExchangePointer> pointers = await this.GetRecordExchangePointersAsync(linkedToken).ConfigureAwait(continueOnCapturedContext: false);

        foreach (IRegistrationRecordExchangePointer pointer in pointers)
        {
            RegisterToken token = this.CreateRegisterToken(pointer);
            this.AddRegisterToken(token, initializing);
        }
    }
#endif

    #endregion

    /// <summary>
    /// Gives back the token to use and the object that must be disposed with it. If the caller's
    /// token can never cancel, or already is the client token, the client token is used alone and
    /// nothing needs disposing. Otherwise a linked source is made that cancels on either token, and
    /// disposing it releases the registration on both. Callers pass their own parameter as the out
    /// argument, so every later call in the method sees the linked token.
    /// </summary>
    private IDisposable LinkCancellation(out CancellationToken linkedToken, CancellationToken cancellationToken)
    {
        CancellationToken clientToken = this.cancellationSource.Token;

        if (!cancellationToken.CanBeCanceled || cancellationToken == clientToken)
        {
            linkedToken = clientToken;
            return NoOpDisposable.Instance;
        }

        CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, clientToken);
        linkedToken = linkedSource.Token;
        return linkedSource;
    }

    private async Task CancelPendingRequestsAsync(CancellationToken cancellationToken)
    {
        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        await this.Repository.InitializeAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

#if CLIENT_SECOND_COPY // GetRecordExchangePointersAsync is built once, from its fuller copy in Client.4.cs.
    private async Task<IReadOnlyList<IRegistrationRecordExchangePointer>> GetRecordExchangePointersAsync(CancellationToken cancellationToken)
    {
        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        return await this.Repository.GetRegistrationRecordExchangePointersAsync(processingQueueState: true, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }
#endif

    #region CreateRegisterToken

    private RegisterToken CreateRegisterToken(IRegistrationRecordExchangePointer pointer)
    {
        return new RegisterToken(pointer, new SubmitAsyncHandler(RegisterAsync), new RetryRequestAsyncFactoryHandler(PrepareRegistrationRequestAsync));
    }

    #endregion

    #region RegisterAsync

#if CLIENT_SECOND_COPY // RegisterAsync is built once, from its fuller copy in Client.6.cs.
    private async Task<RegistrationResult> RegisterAsync(RegistrationRequest request, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        // A null request or one of any other type ends in NotSupportedException. For null, the
        // message is null as well.
        return request switch
        {
            ReceiptRegistrationRequest receiptRequest => await this.ExecuteReceiptRegistrationAsync(receiptRequest, cancellationToken).ConfigureAwait(continueOnCapturedContext: false),
            LocationRegistrationRequest locationRequest => await this.ExecuteLocationRegistrationAsync(locationRequest, cancellationToken).ConfigureAwait(continueOnCapturedContext: false),
            _ => throw new NotSupportedException(request?.GetType().FullName)
        };
    }
#endif

    #endregion

    #region PrepareRegistrationRequestAsync

    private async Task<RegistrationRequest> PrepareRegistrationRequestAsync(RegistrationRequest request, CancellationToken cancellationToken)
    {
        return request switch
        {
            ReceiptRegistrationRequest receiptRequest => await this.PrepareReceiptRequestAsync(receiptRequest, cancellationToken).ConfigureAwait(continueOnCapturedContext: false),
            LocationRegistrationRequest locationRequest => await this.PrepareLocationRequestAsync(locationRequest, cancellationToken).ConfigureAwait(continueOnCapturedContext: false),
            _ => throw new NotSupportedException(request?.GetType().FullName)
        };
    }

    #endregion

    #region Receipt registration

    private RegisterToken<ReceiptRegistrationRequest, ReceiptRegistrationResult> CreateReceiptRegisterToken(ReceiptRegistrationRequest request)
    {
        return new RegisterToken<ReceiptRegistrationRequest, ReceiptRegistrationResult>
        (
            registrationRequest: request,
            new SubmitAsyncHandler<ReceiptRegistrationRequest, ReceiptRegistrationResult>(ExecuteReceiptRegistrationAsync),
            new RetryRequestAsyncFactoryHandler<ReceiptRegistrationRequest>(PrepareReceiptRequestAsync)
        );
    }

    private void QueueReceiptRegistration(SWID swid, DateTimeOffset timestamp, ReceiptRegistrationRequest request)
    {
        ReceiptRegistrationRequest tokenRequest = CreateReceiptRetryRequest(swid, timestamp, request);

        var token = CreateReceiptRegisterToken(tokenRequest);

        AddRegisterToken(token, initializing: false);
    }

    private async Task<ReceiptRegistrationResult> ExecuteReceiptRegistrationAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        try
        {
            // The exception is logged and then rethrown unchanged, so the caller still sees the
            // original failure.
            return await this.SubmitReceiptRegistrationAsync(request, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception exception)
        {
            this.LogReceiptRegistrationFailure(request, exception);
            throw;
        }
    }

    private static ReceiptRegistrationResponseRecord CreateLocationResponseRecord(DateTimeOffset finishedOnUtc, Guid originUUID, GarleLia.Results.OperationResult<ReceiptRegistrationResult> provider)
    {
        if (provider is null)
        {
            throw new ArgumentNullException(nameof(provider));
        }

        string resultMessage = ((Utilities.IVersionProvider)provider).GetVersion();
        ReceiptRegistrationResponseRecord recordExchange;

        // A success record is built from the result. A failure record carries the error together
        // with a header holding the origin UUID, so it can be matched to its request.
        if (provider.IsSuccessful)
        {
            recordExchange = ReceiptRegistrationResponseRecord.Create(finishedOnUtc, provider.Result, resultMessage);
        }
        else
        {
            RegistrationResponseRequest requestHeader = new RegistrationResponseRequest(originUUID);
            ReceiptRegistrationResponse response = new ReceiptRegistrationResponse(provider.Error.GarleLiaError);

            recordExchange = new ReceiptRegistrationResponseRecord(finishedOnUtc, requestHeader, response, resultMessage);
        }

        return recordExchange;
    }

    #endregion

    #region Location registration

    private RegisterToken<LocationRegistrationRequest, LocationRegistrationResult> CreateLocationRegisterToken(LocationRegistrationRequest request)
    {
        return new RegisterToken<LocationRegistrationRequest, LocationRegistrationResult>
        (
            registrationRequest: request,
            new SubmitAsyncHandler<LocationRegistrationRequest, LocationRegistrationResult>(ExecuteLocationRegistrationAsync),
            new RetryRequestAsyncFactoryHandler<LocationRegistrationRequest>(PrepareLocationRequestAsync)
        );
    }

    private void QueueLocationRegistration(SWID swid, DateTimeOffset timestamp, LocationRegistrationRequest request)
    {
        LocationRegistrationRequest tokenRequest = CreateLocationRetryRequest(swid, timestamp, request);

        var token = CreateLocationRegisterToken(tokenRequest);

        AddRegisterToken(token, initializing: false);
    }

#if CLIENT_SECOND_COPY // ExecuteLocationRegistrationAsync is built once, from its fuller copy in Client.7.cs.
    private async Task<LocationRegistrationResult> ExecuteLocationRegistrationAsync(LocationRegistrationRequest request, CancellationToken cancellationToken)
    {
        this.ThrowIfDisposed();

        using IDisposable link = this.LinkCancellation(out cancellationToken, cancellationToken);

        try
        {
            return await this.serviceContainer.FiscalClient.RegisterLocationAsync(request, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (Exception exception)
        {
            this.LogLocationRegistrationFailure(request, exception);
            throw;
        }
    }
#endif

    private static LocationRegistrationResponseRecord CreateLocationResponseRecord(DateTimeOffset finishedOnUtc, Guid originUUID, GarleLia.Results.OperationResult<LocationRegistrationResult> provider)
    {
        if (provider is null)
        {
            throw new ArgumentNullException(nameof(provider));
        }

        string resultMessage = ((Utilities.IVersionProvider)provider).GetVersion();
        LocationRegistrationResponseRecord recordExchange;

        if (provider.IsSuccessful)
        {
            recordExchange = LocationRegistrationResponseRecord.Create(finishedOnUtc, provider.Result, resultMessage);
        }
        else
        {
            RegistrationResponseRequest requestHeader = new RegistrationResponseRequest(originUUID);
            LocationRegistrationResponse response = new LocationRegistrationResponse(provider.Error.GarleLiaError);

            recordExchange = new LocationRegistrationResponseRecord(finishedOnUtc, requestHeader, response, resultMessage);
        }

        return recordExchange;
    }

    #endregion

    /// <summary>
    /// The SWID and the timestamp are taken when the retry is prepared, not from the first attempt.
    /// </summary>
    private async Task<ReceiptRegistrationRequest> PrepareReceiptRequestAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
    {
        SWID swid = await this.ProductInfoProvider.GetSwidAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return CreateReceiptRetryRequest(swid, DateTimeOffset.UtcNow, request);
    }

    private static ReceiptRegistrationRequest CreateReceiptRetryRequest(SWID swid, DateTimeOffset timestamp, ReceiptRegistrationRequest request)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        // A new Guid is made on every call, so each retry is sent under a different UUID from the
        // attempt before it.
        Guid uuid = Guid.NewGuid();
        return request.CreateRetryRequest(swid, timestamp, uuid);
    }

    private async Task<LocationRegistrationRequest> PrepareLocationRequestAsync(LocationRegistrationRequest request, CancellationToken cancellationToken)
    {
        SWID swid = await this.ProductInfoProvider.GetSwidAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        return CreateLocationRetryRequest(swid, DateTimeOffset.UtcNow, request);
    }

    private static LocationRegistrationRequest CreateLocationRetryRequest(SWID swid, DateTimeOffset timestamp, LocationRegistrationRequest request)
    {
        // Unlike the receipt variant, a null SWID is rejected here.
        if (swid is null)
        {
            throw new ArgumentNullException(nameof(swid));
        }

        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        Guid uuid = Guid.NewGuid();
        return request.CreateRetryRequest(swid, timestamp, uuid);
    }

    #endregion
    #region Handle failed register result

    private void ThrowIfClientLocked(ORPCode cashRegisterCode)
    {
        // Any failed result stored for this cash register code blocks the client until that entry
        // is removed.
        if (failedResultStore.TryFind(cashRegisterCode, out FailedRegisterResultContext failedRegisterResultContext))
        {
            throw new ClientLockedException(failedRegisterResultContext);
        }
    }

    private int MatchesCurrentCashRegister(RegisterToken token)
    {
        // Returns 1 when the token's cash register code equals the code stored by the last
        // SetProcessingState call, otherwise 0.
        return this.cashRegisterCode == token.OriginalRequestContext.CashRegisterCode ? 1 : 0;
    }

    private void StoreFailedRegistration(RegistrationRequest request, GarleLiaError error)
    {
        if (request is null)
        {
            throw new ArgumentNullException(nameof(request));
        }

        FailedRegisterResultContext context = new FailedRegisterResultContext(new FailedRegisterResultContextRequest(request), error);
        failedResultStore.Add(context);
    }

    #endregion
    #region DisposeRegisterTokens

    private void DisposeRegisterTokens()
    {
        // Tokens are disposed under the queue lock, so none is added or removed during the loop.
        lock (registerTokens.SyncRoot)
        {
            foreach (RegisterToken token in registerTokens)
            {
                token.Dispose();
            }
        }
    }

    #endregion

    #region RegisterCodePages

    private static void RegisterCodePages()
    {
        // The compare-exchange flips the flag from 0 to 1 exactly once, so the code-page provider
        // is registered a single time per process, even when several threads get here together.
        if (Interlocked.CompareExchange(ref encodingRegistered, 1, 0) == 0)
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
    }

    #endregion

    #region Event handlers

    private void OnCurrentItemChanged(object sender, QueueProcessCurrentItemChange args)
    {
        // The old token's handlers are detached before the new one is attached, so events are
        // handled only for the item the processor is working on now.
        if (args.OldItem != null)
        {
            Logger.LogInformation(Strings.ClientQueueProcessCurrentItemHasBeenChangedOldItemInformation(), args.OldItem.RequestContext.UUID);
            args.OldItem.Error -= OnRegisterError;
            args.OldItem.StateChanged -= OnRegisterStateChanged;
        }

        if (args.NewItem != null)
        {
            Logger.LogInformation(Strings.ClientQueueProcessCurrentItemHasBeenChangedNewItemInformation(), args.NewItem.RequestContext.UUID);
            args.NewItem.Error += OnRegisterError;
            args.NewItem.StateChanged += OnRegisterStateChanged;
        }
    }

    private void OnQueueStateChanged(object sender, QueueProcessStateChange args)
    {
        Logger.LogInformation(Strings.ClientQueueProcessStateHasBeenChangedInformation(), args.OldState, args.NewState);
    }

    private void OnQueueError(object sender, ErrorEventArgs args)
    {
        Exception exception = args.GetException();
        Logger.LogError(exception, Strings.ClientQueueProcessErrorError());
    }

    private void OnRegisterStateChanged(object sender, RegisterStateChange args)
    {
        IRegisterToken token = (IRegisterToken)sender;
        Logger.LogInformation(Strings.ClientQueueProcessTokenStateHasBeenChangedInformation(), token.RequestContext.UUID, args.OldState, args.NewState);

        // Reaching Processed drops the stored failures for the same origin UUID, which lifts the
        // lock that ThrowIfClientLocked enforces.
        if (args.NewState == RegisterState.Processed)
        {
            failedResultStore.RemoveByOriginUuid(token.OriginalRequestContext.OriginUUID);
        }
    }

    private void OnRegisterError(object sender, ErrorEventArgs args)
    {
        IRegisterToken token = (IRegisterToken)sender;
        Exception exception = args.GetException();
        Logger.LogError(exception, Strings.ClientQueueProcessTokenErrorError(), token.RequestContext.UUID);

        // Only fiscal registration errors are stored as failures and can lock the client. Every
        // other exception is logged and nothing more.
        if (exception is GarleLiaRegistrationException garleLiaRegistrationException)
        {
            this.StoreFailedRegistration(token.Request, garleLiaRegistrationException.GarleLiaError);
        }
    }

    /// <summary>
    /// An async void handler has no caller to receive its exceptions, so every failure is caught
    /// and logged here. Disposal and cancellation are ignored because they are expected during
    /// shutdown. Only a transition to Open reloads the pending requests; every other state change
    /// is ignored.
    /// </summary>
    private async void OnRepositoryConnectionStateChanged(object sender, RecordRepositoryConnectionStateChange args)
    {
        if (args.NewState != RecordRepositoryConnectionState.Connected)
        {
            return;
        }

        try
        {
            await this.SetProcessingStateAsync(true, CancellationToken.None).ConfigureAwait(continueOnCapturedContext: false);
        }
        catch (ObjectDisposedException)
        {
        }
        catch (OperationCanceledException)
        {
        }
        catch (Exception exception)
        {
            Logger.LogError(exception, Strings.ClientHeartBeatException());
        }
    }

    #endregion

    #region Dispose

    private bool IsDisposed
    {
        get => this.isDisposed;
        set => this.isDisposed = value;
    }

    /// <summary>
    /// Handlers are detached and the watchers disposed before the cancellation source is cancelled.
    /// After that the failed-result store is cleared, then the tokens and the processor are
    /// disposed, so no event reaches this client while its parts are being torn down. IsDisposed is
    /// set and the disposed event raised even when disposing is false.
    /// </summary>
    private void DisposeCore(bool disposing)
    {
        if (!IsDisposed)
        {
            if (disposing)
            {
                Repository.Connection.StateChanged -= OnRepositoryConnectionStateChanged;
                QueueProcessor.CurrentItemChanged -= OnCurrentItemChanged;
                QueueProcessor.StateChanged -= OnQueueStateChanged;
                QueueProcessor.Error -= OnQueueError;
                Queue.QueueChanged -= OnQueueChanged;
                connectionWatcher.Dispose();
                queueWatcher.Dispose();
                cancellationSource.Cancel();
                cancellationSource.Dispose();
                failedResultStore.Clear();
                this.DisposeRegisterTokens();
                QueueProcessor.Dispose();
                serviceContainer.Dispose();
            }
        }

        IsDisposed = true;
        disposed?.Invoke(this, EventArgs.Empty);
    }

    public void Dispose()
    {
        this.DisposeCore(true);
    }

    private void ThrowIfDisposed()
    {
        if (IsDisposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    #endregion

    #region Storage and service factory methods

    /// <summary>
    /// The device lookup runs only when the location is empty or the model is null. Exactly one
    /// match supplies both the model and the location and sets isDeviceFound. Zero or several
    /// matches throw only when no model was given; with a model they fall through with the given
    /// model and location unchanged. A model that is still null at the end becomes ChduLite.
    /// </summary>
    internal static Client.StorageClient ResolveStorage(StorageModel storageModel, string location, StorageDeviceManager storageDeviceManager)
    {
        bool isDeviceFound = false;

        if (string.IsNullOrEmpty(location) || storageModel is null)
        {
            ImmutableList<StorageDevice> storedDevices = storageDeviceManager.FindDevices(storageModel, location).ToImmutableList();

            if (storedDevices.Count == 0)
            {
                if (storageModel is null)
                {
                    throw new StorageNotFoundException();
                }
            }
            else if (storedDevices.Count > 1)
            {
                if (storageModel is null)
                {
                    throw new AmbiguousStorageException(storedDevices);
                }
            }
            else
            {
                StorageDevice storedDevice = storedDevices.FirstOrDefault();
                storageModel = storedDevice?.StorageModel;
                location = storedDevice?.Location;
                isDeviceFound = true;
            }
        }

        if (storageModel is null)
        {
            storageModel = StorageModel.ChduLite;
        }

        return new Client.StorageClient(isDeviceFound, storageModel, location);
    }

    internal static global::GarleLia.Results.ProductInfoProvider CreateQueueProcessor(global::App.ValidationRules.IRecordRepository repository) => new(repository);

    internal static global::App.ValidationRules.RegistrationClient CreateRepository(ILogger logger, GarleLiaClientConfiguration configuration, ILoggerFactory loggerFactory)
    {
        if (logger == null)
        {
            throw new ArgumentNullException(nameof(logger));
        }
        if (configuration is null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        GarleLiaEnvironment? environment = configuration.Environment;
        // When no environment is configured, the endpoint kind stays null and the log line reports
        // all environments.
        EndpointKind? endpointKind = environment.HasValue
            ? EnvironmentExtensions.ToKind(environment.GetValueOrDefault())
            : null;

        logger.LogInformation
        (
            Strings.ClientStorageInitializerGarleLiaEnvironmentInformation(),
            configuration.Environment.HasValue
                ? $"{Strings.EnvironmentQuote()}{configuration.Environment.Value}{Strings.EnvironmentQuote()}"
                : Strings.ClientStorageInitializerGarleLiaEnvironmentAllEnvironments()
        );

        return new global::App.ValidationRules.RegistrationClient(new ReceiptClientOptions(endpointKind) { Timeout = configuration.Timeout, ServiceUrl = configuration.ServiceUrl }, loggerFactory);
    }

    #endregion
}
