/*
 * Registers a cash register location with the remote service and records each request and its
 * response in the repository. The public method first awaits internal shutdown work and drains the
 * queue. It then gathers the subject, the local time and the software identification, builds the
 * request, and saves it before executing it. A saved ExternalId that already exists lets a
 * repeated submission with equal location data return the stored result. Timeouts, network
 * failures and errors with code Other instead produce a request-only result and queue the request
 * for retry.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using GarleLia.Results;
using ReceiptMapping;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace WellaLio
{
    /// <summary>
    /// garleLia Client
    /// </summary>
    public sealed partial class Client : IDisposable
    {
        /// <summary>
        /// Registers the location.
        /// </summary>
        /// <param name="external">The external.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">external</exception>
        public async Task<RegisterLocationResult> RegisterLocationAsync(RegisterLocationRequest external, CancellationToken cancellationToken)
        {
            // A null request fails here, before any environment, disposal or timing work.
            if (external == null)
            {
                throw new ArgumentNullException(nameof(external));
            }

            // initialize

            EnsureEnvironmentAllowed(external);
            ThrowIfDisposed();

            // Started before the shutdown wait and all provider calls, so the elapsed time given
            // to DelayProcessingAsync on the retry path covers the whole attempt, including the
            // failed execution.
            Stopwatch stopwatch = Stopwatch.StartNew();

            // The task is started with the client's own cancellationSource token, while the
            // caller's token only bounds the wait; cancelling the caller's token abandons the wait
            // but is never passed to the task.
            await Task.Run(ShutdownInternalAsync, cancellationSource.Token).WaitAsync(cancellationToken).ConfigureAwait(false);

            try
            {
                RunProcessingLoop(false);

                // queue processor (needs to be before subject provider, because it can provide different subject)

                QueueProcessor.ProcessQueue();

                // Checked after queue processing, so a cancellation requested in the meantime
                // stops the call before any new request is built or stored.
                cancellationToken.ThrowIfCancellationRequested();

                // The lock is checked per register code, after the queue has been processed.
                ThrowIfClientLocked(external.Data.CashRegisterCode);

                // subject from provider

                Subject subject = await SubjectProvider.GetAsync(external.Data.CashRegisterCode, cancellationToken).ConfigureAwait(false);

                DateTimeOffset requestedAtLocal = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                Guid uuid = Guid.NewGuid();

                // Service Software Identification

                SWID swid = await ProductInfoProvider.GetSwidAsync(cancellationToken).ConfigureAwait(false);

                // A new UUID and a fresh local time are built into every call's request, so two
                // calls never produce the same request data.
                LocationRegistrationRequest data = external.CreateRegistrationRequest(swid, uuid, requestedAtLocal, subject.Identity);

                IOperation<LocationRegistrationResult> operation = GarleLiaClient.RegisterReceipt(data, subject.Certificate.Export());

                // The cast throws InvalidCastException if the operation does not implement
                // IVersionProvider. This ExternalId, stored with the request, is what the
                // duplicate handling below matches on.
                string externalId = ((IVersionProvider)operation).GetVersion();

                LocationRegistrationRequestRecord requestRecord = new LocationRegistrationRequestRecord(data, externalId);

                // result can be missing because of already stored ExternalId (duplicate)

                try
                {
                    // save registration request, later used as cache

                    await Repository.SubmitLocationRegistrationAsync(requestRecord, cancellationToken).ConfigureAwait(false);
                }
                catch (DuplicateRegistrationRequestExternalIdStorageException)
                {
                    // On a duplicate ExternalId, the earlier registration is looked up by register
                    // code and ExternalId.
                    RegisterResult registered = await FindRegistrationByExternalIdAsync(requestRecord.Request.Data.CashRegisterCode, requestRecord.Request.ExternalId, cancellationToken).ConfigureAwait(false);

                    // The stored result is reused only when it is a location result whose request
                    // converts back to location data equal to the caller's.
                    if (registered is RegisterLocationResult locationResult && LocationRequestExtensions.ToCashRegisterLocation(locationResult.Request.Data).Equals(external.Data))
                    {
                        // same content, no need to store request again

                        return locationResult;
                    }

                    // Any other duplicate rethrows the original storage exception with its stack
                    // trace intact.
                    throw;
                }

                // Stays null only when execution threw one of the retryable failures filtered
                // below; a null here selects the queue path.
                OperationResult<LocationRegistrationResult> result = null;

                try
                {
                    // garleLia

                    result = await operation.ExecuteAsync(cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogLocationRegistrationFailure(data, ex);

                    // Only timeouts, network failures and garleLia errors with code Other leave
                    // result null so the request is queued for retry. Every other failure is
                    // logged and rethrown.
                    if (!(ex is TimeoutException || ex is NetworkException || ex is GarleLiaRegistrationException garleLiaRegistrationException && garleLiaRegistrationException.HasGarleLiaErrorCode(GarleLiaErrorCode.Other)))
                    {
                        throw;
                    }
                }

                // Read after execution, so the response record and the queued entry carry this
                // time, not requestedAtLocal.
                DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                if (result != null)
                {
                    // The response is saved for both successful and error results.
                    LocationRegistrationResponseRecord responseRecord = CreateLocationResponseRecord(now, data.Header.UUID, result);

                    await Repository.SubmitLocationRegistrationResponseAsync(responseRecord, cancellationToken).ConfigureAwait(false);

                    if (result.IsSuccessful == false)
                    {
                        // An unsuccessful result is also stored as a failed registration, through
                        // a cast to RegistrationRequest.
                        StoreFailedRegistration((RegistrationRequest)data, result.Error.GarleLiaError);
                    }

                    // An garleLia error is returned as a result, not thrown.
                    return result.IsSuccessful ? RegisterLocationResult.Create(data, result.Result) : RegisterLocationResult.Create(data, result.Error.GarleLiaError);
                }
                else
                {
                    stopwatch.Stop();

                    // The delay receives the time already spent on this attempt.
                    await DelayProcessingAsync(stopwatch.Elapsed, cancellationToken).ConfigureAwait(false);

                    // store request for later retries
                    // assign only values available in request

                    RegisterLocationResult completed = RegisterLocationResult.Create(data);

                    // The request is queued with the SWID it was built with and the post-execution
                    // time.
                    QueueLocationRegistration(swid, now, data);

                    return completed;
                }
            }
            finally
            {
                // Runs whenever the try block was entered, including on exceptions and on a reused
                // duplicate result, so unprocessed requests of this register get another attempt.
                TryProcessUnprocessedRequests(false, external.Data.CashRegisterCode);
            }
        }

        /// <summary>
        /// Registers an already built request and keeps its own header, without a new UUID, time or
        /// SWID. A duplicate ExternalId is not caught and no execution exception is filtered, so
        /// both propagate. An unsuccessful result is stored as a response and as a failed
        /// registration, then passed to ResultChecker.ThrowIfError before result.Result is
        /// returned.
        /// </summary>
        private async Task<LocationRegistrationResult> ExecuteLocationRegistrationAsync(LocationRegistrationRequest request, CancellationToken cancellationToken)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            ThrowIfDisposed();

            ORPCode cashRegisterCode = request.Data.CashRegisterCode;

            Subject subject = await SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            IOperation<LocationRegistrationResult> operation = GarleLiaClient.RegisterReceipt(request, subject.Certificate.Export());

            string externalId = ((IVersionProvider)operation).GetVersion();

            LocationRegistrationRequestRecord requestRecord = new LocationRegistrationRequestRecord(request, externalId);

            await Repository.SubmitLocationRegistrationAsync(requestRecord, cancellationToken).ConfigureAwait(false);

            OperationResult<LocationRegistrationResult> result = await operation.ExecuteAsync(cancellationToken).ConfigureAwait(false);

            DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            LocationRegistrationResponseRecord record = CreateLocationResponseRecord(now, request.Header.UUID, result);

            await Repository.SubmitLocationRegistrationResponseAsync(record, cancellationToken).ConfigureAwait(false);

            if (result.IsSuccessful == false)
            {
                StoreFailedRegistration((RegistrationRequest)request, result.Error.GarleLiaError);
            }

            ResultChecker.ThrowIfError(result);

            return result.Result;
        }
    }
}
