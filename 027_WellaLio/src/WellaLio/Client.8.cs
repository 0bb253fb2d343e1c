/*
 * Registers fiscal receipts with the GarleLia verifier through two overloads. The overload that
 * takes a print context runs these steps in order: validate the request, wait for initialization
 * and the queue, get the subject and the time, and reserve a receipt number token. It then stores
 * the request record, applies the token, dispatches, stores the response and prints. Storing the
 * request before dispatch lets a repeated external id return the earlier registration. When
 * dispatch fails in a way classed as retryable, the receipt is printed on the default printer
 * without a service result. The other overload only validates, signs and dispatches, with no
 * storage, receipt number or printing.
 */
using CommunityToolkit.Diagnostics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.SerialPort;
using WellaLio.Extensions;
using System.Runtime.CompilerServices;
using System.Buffers;
using WellaLio.Validation;
using App.Serialization;
using GarleLia.Results;
using Messages;
using ReceiptMapping;
using Utilities;
using WellaLio.Core.Printing;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio
{
    public sealed partial class Client : IDisposable
    {

        /// <summary>
        /// Registers the fiscal receipt.
        /// </summary>
        public async Task<RegisterReceiptResult> RegisterFiscalReceiptAsync(RegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            Guard.IsNotNull(request);
            Guard.IsNotNull(printContext);

            // Deposit, withdraw and invalid receipt requests are rejected here, before
            // CheckRequest or any other work, so these request types never reach registration
            // through this overload.
            if (request is RegisterDepositReceiptRequest or RegisterWithdrawReceiptRequest or RegisterInvalidReceiptRequest)
            {
                throw new ArgumentException(Strings.Error_RequestTypeNotSupported, nameof(request));
            }

            this.CheckRequest(request);

            var stopwatch = Stopwatch.StartNew();

            var workStopwatch = Stopwatch.StartNew();

            var printerName = printContext.PrinterName;

            // This comparison decides which receipt types are allowed below. It also decides
            // whether a fallback to the default printer is needed when dispatch yields no result.
            bool defaultPrinter = printerName == this.PrinterProvider.DefaultPrinterName;

            if (!defaultPrinter)
            {
                // These data types are refused when a named non-default printer is requested. For
                // example, a ParagonReceipt sent to printer "B" while the default is "A" throws
                // before authentication or initialization.
                bool invalidReceipt = request.Data is InvalidReceipt or
                                                      CashTransferReceiptBase or
                                                      InvoiceParagonReceipt or
                                                      ParagonReceipt;
                if (invalidReceipt)
                {
                    throw new ArgumentException(Strings.OnlyDefaultPrinterCanBeSetInRequest, nameof(printContext));
                }
            }

            this.Authenticate();

            // InitAsync runs on the thread pool under the client lifetime token. WaitAsync lets
            // the caller's token abandon the wait without cancelling the initialization itself.
            await Task.Run(this.InitAsync, this.lifetimeCancellation.Token).WaitAsync(cancellationToken).ConfigureAwait(false);

            // The outer try begins only after initialization, so the Close call in its finally
            // runs for every call that got this far, including cancelled and failed ones.
            try
            {
                this.ThrowIfDisposed(false);

                // QueueProcessor.Wait is called synchronously, not awaited; cancellation is
                // checked once more right after it, before any per-register work.
                this.QueueProcessor.Wait();

                cancellationToken.ThrowIfCancellationRequested();

                this.EnsureCashRegisterCodeExists(request.Data.CashRegisterCode);

                var printer = this.PrinterProvider.GetPrinter(printerName);

                var subject = await this.SubjectProvider.GetAsync(request.Data.CashRegisterCode, cancellationToken).ConfigureAwait(false);


                // This registration time feeds validation and the receipt number selector. It is
                // read again after dispatch, so the response record and report carry the later
                // time.
                DateTimeOffset registrationTime = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                try
                {
                    this.Validate(request, registrationTime);
                }
                catch (WellaLio.Validation.ValidationException ex)
                {
                    // A validation error becomes an ArgumentException on request. It keeps the
                    // original message when that is non-empty, otherwise uses the generic text,
                    // and keeps the validation exception as inner.
                    throw new ArgumentException(String.IsNullOrEmpty(ex.Message) ? Strings.Error_RequestIsNotValid : ex.Message, nameof(request), ex);
                }

                var receiptNumberStopwatch = Stopwatch.StartNew();
                var receiptNumberSelector = new ReceiptNumberSelector(request.Data.CashRegisterCode, registrationTime);

                // The token reserves a receipt number for this cash register and time. From here
                // on, the inner finally calls TryRelease, so a failure in a later step still
                // reaches the release attempt.
                IReceiptNumberToken token = await this.ReceiptNumberProvider.FindReceiptNumberTokenAsync(receiptNumberSelector, cancellationToken).ConfigureAwait(false);
                receiptNumberStopwatch.Stop();
                this.Logger.LogInformation(Strings.ReceiptNumber, token.Id, receiptNumberStopwatch.ElapsedMilliseconds);

                try
                {
                    var guid = Guid.NewGuid();
                    var id = token.Id;
                    var sw = await this.ProductInfoProvider.GetAsync(cancellationToken).ConfigureAwait(false);

                    // The request record combines the request with the ProductInfoProvider value,
                    // a fresh GUID, the reserved number and the subject. This same record is
                    // stored, dispatched, reported and printed.
                    var requestRecord = request.Create(sw, guid, id.Number, registrationTime, subject);

                    OperationResult<ReceiptRegistrationResult>? verifierResult = null;
                    RegisterReceiptResult registerResult;
                    Stopwatch? requestStopwatch = null;

                    var signer = subject.Certificate.GetSigner();
                    var verifier = this.GarleLiaClient.Create(requestRecord, signer);

                    var version = ((IVersionProvider)verifier).GetVersion();

                    // The verifier's version is stored with the request record, so the cached
                    // request states which verifier version it was built for.
                    var cache = new ReceiptRegistrationRequestRecord(requestRecord, version);

                    // Printer status is checked before anything is stored or dispatched, so a
                    // printer error stops the call while the number is still only reserved.
                    await printer.CheckStatus(cancellationToken).ConfigureAwait(false);

                    // The drawer opens before registration. Clearing the option in the copied
                    // context keeps the later Print call from opening it a second time.
                    if (printContext.Options.OpenDrawer.GetValueOrDefault())
                    {
                        await printer.OpenDrawer(null, cancellationToken).ConfigureAwait(false);
                        // We want to perform this only once.
                        printContext = printContext with { Options = printContext.Options with { OpenDrawer = false } };
                    }

                    // stage becomes 1 only when storing the request hits a duplicate external id;
                    // any other storage exception propagates directly.
                    int stage = 0;
                    Exception? recordAddException = null;

                    try
                    {
                        requestStopwatch = Stopwatch.StartNew();

                        // Storing the request before dispatch is what detects a repeated external
                        // id, so a retried call with the same external id is caught here rather
                        // than dispatched again.
                        await this.Repository.AddRegistrationRequestAsync(cache, cancellationToken).ConfigureAwait(false);

                        requestStopwatch.Stop();

                        this.Logger.LogDebug(Strings.SqliteRepository_AddRegistrationRequestAsync, requestStopwatch.ElapsedMilliseconds);

                        requestStopwatch = null;
                    }
                    catch (DuplicateRegistrationRequestExternalIdStorageException ex)
                    {
                        recordAddException = ex;
                        stage = 1;
                    }

                    // For a duplicate, the earlier registration is returned only if its receipt
                    // data equals this request's data. A lookup failure is logged, and both a
                    // failure and a mismatch end in rethrowing the original duplicate exception
                    // with its stack trace kept.
                    if (stage == 1)
                    {
                        try
                        {
                            // Check if the request with specified external id was already processed 
                            if ((await this.FindRegistrationByExternalIdAsync(cache.Request.Data.CashRegisterCode, cache.Request.ExternalId, cancellationToken).ConfigureAwait(false))
                                is RegisterReceiptResult existingResult && ReceiptRequestExtensions.ToReceiptBase(existingResult.Request.Data).Equals(request.Data))
                            {

                                return existingResult;
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger.LogError(ex, Strings.ReceiptRegistration_FindingExistingExternalId);
                        }

                        ExceptionDispatchInfo.Capture(recordAddException!).Throw();
                    }

                    recordAddException = null;

                    // The token is applied with CancellationToken.None once the request is stored,
                    // so the caller's cancellation cannot interrupt applying the number at this
                    // point.
                    await token.ApplyAsync(CancellationToken.None).ConfigureAwait(false);

                    try
                    {
                        requestStopwatch = Stopwatch.StartNew();

                        verifierResult = await verifier.DispatchAsync(cancellationToken).ConfigureAwait(false);

                        requestStopwatch.Stop();

                        this.Logger.LogDebug(Strings.GarleLiaVerifier_DispatchAsync, requestStopwatch.ElapsedMilliseconds);

                        requestStopwatch = null;
                    }
                    catch (Exception ex)
                    {
                        // On a dispatch failure, the last fiscal number is updated from the
                        // exception. Errors classed as retryable are swallowed, which leaves
                        // verifierResult null and sends control to the no-answer branch below.
                        this.TryUpdateLastFiscalNumber(requestRecord, ex);

                        if (!RegistrationErrorClassifier.IsRetryable(ex))
                        {
                            throw;
                        }
                    }

                    registrationTime = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                    // A non-null verifierResult means the service answered. Its response is stored
                    // and turned into the result before any printing.
                    if (verifierResult is { })
                    {
                        var responseRecord = Create(registrationTime, requestRecord.Header.UUID, verifierResult);

                        requestStopwatch = Stopwatch.StartNew();

                        await this.Repository.AddRegistrationResponseAsync(responseRecord, cancellationToken).ConfigureAwait(false);

                        requestStopwatch.Stop();

                        this.Logger.LogDebug(Strings.SqliteRepository_AddRegistrationResponseAsync, requestStopwatch.ElapsedMilliseconds);

                        registerResult = RegisterReceiptResult.Create(requestRecord, verifierResult);

                        // An error with GarleLiaErrorCode.Other is reported and the receipt is still
                        // printed. Any other service error updates the fiscal number and returns
                        // without printing.
                        if (!verifierResult.IsSuccessful)
                        {
                            if (verifierResult.Error!.HasGarleLiaErrorCode(GarleLiaErrorCode.Other))
                            {
                                this.Report(sw, registrationTime, requestRecord);
                            }
                            else
                            {
                                // Returning here skips printing, but the inner finally still calls
                                // TryRelease and the outer finally still calls Close.
                                this.BringFiscalNumerIn(requestRecord, verifierResult.Error!.GarleLiaError);

                                return registerResult;
                            }
                        }
                        requestStopwatch = null;
                    }
                    else
                    {
                        // On the no-answer path, stopwatch has run since method entry. Its elapsed
                        // total is passed to DelayAsync before the result is created from the
                        // request record alone.
                        stopwatch.Stop();

                        await this.DelayAsync(stopwatch.Elapsed, cancellationToken).ConfigureAwait(false);

                        registerResult = RegisterReceiptResult.Create(requestRecord);


                        // The no-answer path always prints on the default printer. A named printer
                        // is swapped for PrinterProvider.GetPrinter(), and printerName is updated
                        // so a print failure names the printer actually used.
                        if (!defaultPrinter)
                        {
                            printer = this.PrinterProvider.GetPrinter();
                            printerName = printer.Name;
                            defaultPrinter = true;
                        }

                        this.Report(sw, registrationTime, requestRecord);
                    }

                    try
                    {
                        // verifierResult?.Result is null on the no-answer path, so the print
                        // document is then built without a service result.
                        var printRequest = new PrintDocument(subject.Identity, requestRecord, verifierResult?.Result);

                        requestStopwatch = Stopwatch.StartNew();

                        var printResult = await printer.Print(printRequest, printContext.Options, cancellationToken).ConfigureAwait(false);

                        requestStopwatch.Stop();

                        // A print result whose Printed is not true is only logged as a warning;
                        // the registration result is still returned.
                        if (printResult.Printed != true)
                        {
                            this.Logger.LogWarning(Strings.Barcode_NotPrinted);
                        }

                        this.Logger.LogDebug(Strings.PrinterProvider_Print, printer.Name.ToString(), requestStopwatch.ElapsedMilliseconds);

                        requestStopwatch = null;
                    }
                    catch (PrinterException ex)
                    {
                        throw new PrintReceiptException(ex.Message, printerName, id, requestRecord.ExternalId, ex);
                    }
                    catch (Exception ex)
                    {
                        throw new PrintReceiptException(printerName, id, requestRecord.ExternalId, ex);
                    }


                    return registerResult;
                }
                finally
                {
                    // TryRelease runs on every exit from the inner block, including the early
                    // returns. The log line is written only when it returns true.
                    if (token.TryRelease())
                    {
                        this.Logger.LogInformation(Strings.ReceiptNumber_Released, token.Id);
                    }
                }
            }
            finally
            {
                // Close runs with the cash register code after every outcome past initialization,
                // and the total work time is logged even when the call throws.
                this.Close(false, request.Data.CashRegisterCode);
                workStopwatch.Stop();
                this.Logger.LogDebug(Strings.RegisterReceipt, workStopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Registers the fiscal receipt.
        /// </summary>
        public async Task<ReceiptRegistrationResult> RegisterFiscalReceiptAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
        {
            Guard.IsNotNull(request);

            this.Authenticate();

            this.ThrowIfDisposed();

            var stopwatch = Stopwatch.StartNew();

            var registrationTime = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            try
            {
                // This overload validates the ReceiptRegistrationRequest directly against the
                // current time. It uses no receipt number token, repository, drawer or printer.
                request.Validate(registrationTime);
            }
            catch (WellaLio.Validation.ValidationException ex)
            {
                throw new ArgumentException(String.IsNullOrEmpty(ex.Message) ? Strings.Error_RequestIsNotValid : ex.Message, nameof(request), ex);
            }

            // The subject is fetched here without a cash register code, unlike the first overload,
            // which looks it up per register.
            var subject = await this.SubjectProvider.GetAsync(cancellationToken).ConfigureAwait(false);

            var verifier = this.GarleLiaClient.Create(request, subject.Certificate.GetSigner());

            stopwatch = Stopwatch.StartNew();

            // Dispatch exceptions are not caught here, so retryable failures reach the caller, and
            // the service result is returned as it comes back.
            var result = await verifier.DispatchAsync(cancellationToken).ConfigureAwait(false);

            stopwatch.Stop();

            this.Logger.LogDebug(Strings.GarleLiaVerifier_DispatchAsync, stopwatch.ElapsedMilliseconds);

            stopwatch = null;

            return result;
        }
    }
}
