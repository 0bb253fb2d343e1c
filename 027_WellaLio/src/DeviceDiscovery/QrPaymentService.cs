/*
 * Runs QR payments for cash registers: it creates a payment transaction on the NOP server, keeps
 * the resulting payment as a session in an in-memory cache, and matches incoming bank transactions
 * back to those sessions. Requests resolve a per-register CashRegisterService, which is created
 * once from the register's latest certificate and cached in a concurrent dictionary guarded by a
 * semaphore. Each service is built with ProcessTransactionAsync as its callback, so received
 * transactions flow back here and are recorded as entries on the matching session. A newly added
 * certificate evicts that register's service, and a lost connection or disposal drops all services
 * and all sessions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using VatRates;
using Utilities;
using App.Serialization;
using Messages;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

namespace DeviceDiscovery
{
    internal sealed class QrPaymentService:IQrPaymentService,IDisposable
    {
        private readonly QrPaymentsConfiguration configuration;
        /// <summary>
        /// One service per cash register code; an entry lives until a new certificate arrives for
        /// that register, the connection drops, or the instance is disposed.
        /// </summary>
        private readonly IDictionary<ORPCode,CashRegisterService> services;
        /// <summary>
        /// Allows one holder at a time, so only one caller builds a service at a time in
        /// GetCashRegisterServiceAsync.
        /// </summary>
        private readonly SemaphoreSlim semaphore=new(1,1);
        /// <summary>
        /// Sessions are looked up only here, so lookups, rendering, notices and incoming
        /// transactions all fail or go unmatched once the cache is cleared.
        /// </summary>
        private readonly ISessionCache sessions;
        private readonly ICertificateManager certificateManager;
        private readonly IConnectionMonitor connectionMonitor;
        private readonly IRendererRegistry rendererRegistry;
        private readonly INonDeliveryNotifier nonDeliveryNotifier;
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger logger;
        private readonly ICashPaymentProvider transactionHandler;
        /// <summary>
        /// Set once by Dispose; ProcessTransactionAsync reads it to stop handling callbacks that
        /// still arrive after teardown.
        /// </summary>
        private bool disposed;

        public QrPaymentService(QrPaymentsConfiguration configuration,ILoggerFactory loggerFactory,ICertificateManager certificateManager,IConnectionMonitor connectionMonitor,IRendererRegistry rendererRegistry,INonDeliveryNotifier nonDeliveryNotifier,ICashPaymentProvider transactionHandler)
        {
            this.configuration=configuration;
            this.loggerFactory=loggerFactory??throw new ArgumentNullException(Strings.LoggerFactoryParamName());
            logger=loggerFactory.CreateLogger<QrPaymentService>();
            services=new ConcurrentDictionary<ORPCode,CashRegisterService>();
            sessions=new SessionCache(20);
            this.certificateManager=certificateManager??throw new ArgumentNullException(Strings.CertificateManagerParamName());
            this.connectionMonitor=connectionMonitor??throw new ArgumentNullException(Strings.ConnectionMonitorParamName());
            this.rendererRegistry=rendererRegistry??throw new ArgumentNullException(Strings.RendererRegistryParamName());
            this.nonDeliveryNotifier=nonDeliveryNotifier??throw new ArgumentNullException(Strings.NonDeliveryNotifierParamName());
            this.transactionHandler=transactionHandler??throw new ArgumentNullException(Strings.TransactionHandlerParamName());
            // Both subscriptions are removed again in Dispose(bool) before the caches are cleared.
            this.certificateManager.CertificateAdded+=OnCertificateAdded;
            this.connectionMonitor.StateChanged += OnConnectionStateChanged;
        }
        private void OnConnectionStateChanged(object? sender, RecordRepositoryConnectionStateChange args)
        {
            // Only the Connected to Disconnected transition clears state; every other change is
            // ignored, so reconnecting does not rebuild anything until a request needs a service.
            if(args.OldState==RecordRepositoryConnectionState.Connected&&args.NewState==RecordRepositoryConnectionState.Disconnected)
            {
                logger.LogDebug(Strings.ConnectionLostMessage());
                // Also disposes every cached service, so the next request builds a new one and
                // creates a new NOP connection.
                ClearSessions();
                return;
            }
        }
        private void OnCertificateAdded(object? sender, CertificateAddedEventArgs args)
        {
            ORPCode cashRegisterCode;
            cashRegisterCode=args.Certificate.CashRegisterCode;
            // A cached service still holds the older certificate, so it is disposed and removed;
            // the next GetCashRegisterServiceAsync call then loads the latest certificate.
            // Registers with no cached service need nothing here.
            if(services.TryGetValue(cashRegisterCode,out CashRegisterService? service))
            {
                logger.LogDebug(Strings.CertificateAddedMessage(),cashRegisterCode);
                service.Dispose();
                services.Remove(args.Certificate.CashRegisterCode);
                return;
            }
        }
        /// <summary>
        /// Needs a configured merchant; the register's service is resolved before any server call,
        /// so a missing certificate fails here with CertificateNotFoundException and is not
        /// wrapped.
        /// </summary>
        public async Task<IQrPaymentSession> InitiatePaymentAsync(QrPaymentRequest qrPaymentRequest,CancellationToken cancellationToken)
        {
            QrPaymentMerchant merchant;
            ORPCode orpCode;
            CashRegisterService service;
            ErpRequest request;
            TransactionInfo transaction;
            QrPaymentTransactionId id;
            ThrowIfDisposed();
            if(configuration.Merchant is null)
            {
                throw new QrPaymentException(Strings.MerchantNotConfiguredMessage());
            }
            merchant=configuration.Merchant;
            orpCode=qrPaymentRequest.CashRegisterCode;
            service=await GetCashRegisterServiceAsync(orpCode,cancellationToken).ConfigureAwait(false);
            request=new ErpRequest
            {
                Comment=qrPaymentRequest.Comment
            };
            try
            {
                // In the integration environment availability is checked up to three times; the
                // loop stops at the first success, and every failure is swallowed, so the
                // transaction is created even when all three checks fail.
                if(service.Environment==ServiceEnvironment.Integration)
                {
                    for(int attempt=0;attempt<3;attempt++)
                    {
                        try
                        {
                            logger.LogDebug(Strings.CheckingAvailabilityMessage(),attempt+1);
                            await service.ReceiptApi.CheckAvailabilityAsync(cancellationToken).ConfigureAwait(false);
                            logger.LogDebug(Strings.AvailabilityConfirmedMessage());
                            break;
                        }
                        catch
                        {
                        }
                    }
                }
                logger.LogDebug(Strings.CreatingTransactionMessage());
                transaction=await service.ReceiptApi.CreateTransactionAsync(request,cancellationToken).ConfigureAwait(false);
            }
            catch(HttpRequestException ex) when (ex.InnerException is AuthenticationException)
            {
                logger.LogError(ex,$"Authentication with the NOP server failed when requesting the payment initiation with the cash register with the code '{orpCode}'.");
                throw new QrPaymentInitializationException(Strings.AuthenticationFailedMessage(),ex);
            }
            catch(HttpRequestException ex)
            {
                logger.LogError(ex,$"Could not access the NOP server when requesting the payment initiation with the cash register with the code '{orpCode}'.");
                throw new QrPaymentInitializationException(Strings.ServerUnavailableMessage(),ex);
            }
            catch(Exception ex)
            {
                logger.LogError(ex,Strings.InitiationFailedMessage(),orpCode,qrPaymentRequest.Amount);
                throw new QrPaymentInitializationException(ex.Message,ex);
            }
            // The server's transaction id becomes the session key that ProcessTransactionAsync
            // later matches against a bank transaction's EndToEndId.
            id=(QrPaymentTransactionId)transaction.TransactionId;
            try
            {
                logger.LogDebug(Strings.SubmittingTransactionMessage(),id);
                await service.SubmitTransactionAsync(id,cancellationToken).ConfigureAwait(false);
            }
            catch(NopClientNetworkException ex)
            {
                logger.LogError(ex,Strings.NopNetworkErrorLogMessage());
                throw new QrPaymentInitializationException(Strings.NopNetworkErrorMessage(),ex);
            }
            catch(NopClientException ex)
            {
                logger.LogError(ex,Strings.NopErrorLogMessage(),id);
                throw new QrPaymentInitializationException(Strings.NopErrorMessage(),ex);
            }
            // The creation time is converted from UTC into the zone held by
            // BratislavaTimeZoneHolder; expiry is that time plus PaymentTimeout, for example 10:00
            // plus 15 minutes gives 10:15.
            DateTime createdAt = TimeZoneInfo.ConvertTime(transaction.CreatedAtUtc,global::GarleLia.Results.BratislavaTimeZoneHolder.BratislavaTimeZone);
            DateTime expiresAt = createdAt.Add(configuration.PaymentTimeout);
            // A non-empty message on the request wins; otherwise the configured default is used.
            QrPaymentRecipientMessage qrPaymentRecipientMessage= !qrPaymentRequest.RecipientMessage.IsEmpty ? qrPaymentRequest.RecipientMessage : configuration.RecipientMessage;
            // The currency is always EUR; the session's start time equals the payment's creation
            // time.
            QrPaymentSession qrPaymentSession = new QrPaymentSession(new QrPayment(id, qrPaymentRequest.Amount, QrPaymentCurrencyCode.EUR, merchant, orpCode, createdAt, expiresAt, qrPaymentRecipientMessage, null), createdAt);
            sessions.Add(qrPaymentSession);
            return qrPaymentSession;
        }
        public Task RenderPaymentAsync(QrPaymentTransactionId transactionId,QrPaymentRendererName rendererName,CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            // Only the in-memory cache is searched, so a payment created before the sessions were
            // cleared is reported as not found.
            QrPaymentSession? session=sessions.Find(transactionId);
            if(session is null)
            {
                StringBuilder message = new StringBuilder();
                message.Append(Strings.PaymentNotFoundPrefix())
                .Append(transactionId)
                .Append(Strings.PaymentNotFoundSuffix());
                
                throw new QrPaymentNotFoundException(message.ToString());
            }
            if(!rendererRegistry.TryGetRenderer(rendererName,out IQrPaymentSender renderer))
            {
                throw new ArgumentException(Strings.UnknownRendererMessage(),Strings.RendererNameParamName());
            }
            logger.LogDebug(Strings.RenderingPaymentMessage(),transactionId,rendererName);
            // The renderer's task is returned without being awaited, so a send failure surfaces
            // when the caller awaits it.
            return renderer.SendQrPayment(session.Payment,cancellationToken);
        }
        public async Task PrintPaymentNonDeliveryNoticeAsync(QrPaymentTransactionId transactionId,CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            // FindPaymentAsync also searches only the session cache, so a notice cannot be printed
            // for a cleared or never-created session.
            QrPayment? qrPayment=await FindPaymentAsync(transactionId,cancellationToken).ConfigureAwait(false);
            if(qrPayment==null)
            {
                StringBuilder message = new StringBuilder();
                message.Append(Strings.PaymentNotFoundPrefix());
                message.Append(transactionId);
                message.Append(Strings.PaymentNotFoundSuffix());
                throw new QrPaymentNotFoundException(message.ToString());
            }
            QrPayment payment=qrPayment;
            logger.LogDebug(Strings.PrintingNonDeliveryNoticeMessage(),transactionId);
            await nonDeliveryNotifier.PrintNoticeAsync(payment,cancellationToken).ConfigureAwait(false);
        }
        public Task<IQrPaymentSession?> FindPaymentSessionAsync(QrPaymentTransactionId transactionId,CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            // The lookup is synchronous, so the task is already complete and the token is not
            // used.
            return Task.FromResult<IQrPaymentSession?>(sessions.Find(transactionId));
        }
        public Task<QrPayment?> FindPaymentAsync(QrPaymentTransactionId transactionId,CancellationToken cancellationToken)
        {
            ThrowIfDisposed();
            return Task.FromResult<QrPayment?>(sessions.Find(transactionId)?.Payment);
        }
        private async Task<IReadOnlyList<BankTransaction>> GetTransactionsAsync(ORPCode cashRegisterCode,CancellationToken cancellationToken)
        {
            CashRegisterService service;
            service=await GetCashRegisterServiceAsync(cashRegisterCode,cancellationToken).ConfigureAwait(false);
            // Resolves, and if needed creates, the register's service, then returns only the
            // Transactions list from the receipts result.
            return (await service.GetReceiptsAsync(null,cancellationToken).ConfigureAwait(false)).Transactions;
        }
        private async Task<CashRegisterService> GetCashRegisterServiceAsync(ORPCode cashRegisterCode,CancellationToken cancellationToken)
        {
            // Fast path without the semaphore; the dictionary is concurrent, so a read during
            // another caller's insert is allowed.
            if(services.TryGetValue(cashRegisterCode,out CashRegisterService? existingService))
            {
                return existingService;
            }
            await semaphore.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                // Checked again under the semaphore because another caller may have built the
                // service while this one waited, which keeps Add from hitting a duplicate key.
                if(services.TryGetValue(cashRegisterCode,out existingService))
                {
                    return existingService;
                }
                logger.LogDebug(Strings.FindingCertificateMessage(),cashRegisterCode);
                // The latest certificate is used; if none exists nothing is cached, and the
                // semaphore is still released in finally.
                Certificate certificate=await certificateManager.FindLatestCertificateAsync(cashRegisterCode,cancellationToken).ConfigureAwait(false)
                    ?? throw CertificateNotFoundException.Create((string)cashRegisterCode);
                ServiceEnvironment nopServerEnvironment;
                QrPaymentEnvironment? environment = configuration.Environment;
                // An explicitly configured environment overrides the one derived from the
                // certificate's DIC; an enum value with no case throws NotImplementedException.
                if(environment.HasValue)
                {
                    switch(environment.Value)
                    {
                        case QrPaymentEnvironment.Production:
                            nopServerEnvironment = ServiceEnvironment.Production;
                            break;
                        case QrPaymentEnvironment.Integration:
                            nopServerEnvironment = ServiceEnvironment.Integration;
                            break;
                        default:
                            throw new NotImplementedException($"{Strings.UnknownEnvironmentPrefix()}{configuration.Environment}{Strings.UnknownEnvironmentSuffix()}");
                    }
                }
                else
                {
                    nopServerEnvironment = WellaLio.Factories.CertificateFactory.ResolveEnvironment(certificate.DIC);
                }
                CashRegisterService service=new
                (
                    new ClientOptions(certificate.X509Certificate2,true,nopServerEnvironment,null),
                    loggerFactory,
                    new TransactionProcessor(ProcessTransactionAsync)
                );
                services.Add(cashRegisterCode,service);
                return service;
            }
            finally
            {
                semaphore.Release();
            }
        }
        private async Task<ProcessResult> ProcessTransactionAsync(TransactionEventArgs request)
        {
            // Callbacks may still arrive after disposal; they are reported as Unhandled rather
            // than touching cleared state.
            if(disposed)
            {
                return ProcessResult.Unhandled;
            }
            QrPaymentTransactionId transactionId;
            BankTransaction transaction=request.Transaction;
            transactionId=new QrPaymentTransactionId(transaction.EndToEndId);
            logger.LogInformation(Strings.TransactionReceivedMessage(),transactionId,transaction.TransactionAmount,transaction.ReceivedAt);
            try
            {
                // Every received transaction is forwarded before session matching, even ones with
                // no session, and a forwarding failure is only logged so matching still runs.
                // CancellationToken.None is used because the callback has no token.
                await transactionHandler.SendAsync(request,CancellationToken.None).ConfigureAwait(false);
            }
            catch(Exception ex)
            {
                logger.LogError(ex,Strings.TransactionHandlerFailedMessage());
            }
            QrPaymentSession? inProgressSession=sessions.Find(transactionId);
            // A transaction whose EndToEndId has no cached session, such as one for a cleared or
            // unknown payment, is not recorded.
            if(inProgressSession==null)
            {
                logger.LogWarning(Strings.SessionNotFoundMessage(), transactionId);
                return ProcessResult.Unhandled;
            }
            QrPayment payment=inProgressSession.Payment;
            if(payment.TransactionId!=transactionId)
            {
                throw new InvalidOperationException(Strings.TransactionIdMismatchMessage());
            }
            // A transaction to a different account than the merchant's IBAN is rejected and adds
            // no entry.
            if(!transaction.MatchesIban(payment.Merchant.Iban))
            {
                logger.LogWarning(Strings.IbanMismatchMessage());
                return ProcessResult.Rejected;
            }
            // A different amount only logs a warning; the entry is still added, for example 4.00
            // received against 10.00 remaining.
            if(payment.RemainingAmount!=(Amount)transaction.TransactionAmount.Amount)
            {
                logger.LogWarning(Strings.AmountMismatchMessage(),payment.RemainingAmount,transaction.TransactionAmount);
            }
            QrPaymentEntry entry=new QrPaymentEntry((Amount)transaction.TransactionAmount.Amount,(DateTimeOffset)transaction.ReceivedAt);
            DateTimeOffset receivedAt=entry.ReceivedAt;

            // The result comes from the session's IsCompleted after the entry is added: Completed
            // if it is now complete, otherwise Pending.
            inProgressSession.AddEntry(entry, receivedAt);
            return inProgressSession.IsCompleted ? ProcessResult.Completed : ProcessResult.Pending;
        }
        private void ClearSessions()
        {
            logger.LogDebug(Strings.ClearingSessionsMessage(), services.Count,sessions.Count);
            // Services are disposed before the dictionary is cleared, since disposing is only
            // possible while they are still reachable.
            foreach(CashRegisterService item in services.Values)
            {
                item.Dispose();
            }
            services.Clear();
            sessions.Clear();
        }
        private void Dispose(bool disposing)
        {
            if(!disposed)
            {
                // Unsubscribing comes first so neither event handler runs during teardown; the
                // semaphore is disposed last, after ClearSessions.
                if(disposing)
                {
                    logger.LogDebug(Strings.DisposingMessage());
                    certificateManager.CertificateAdded-=OnCertificateAdded;
                    connectionMonitor.StateChanged -= OnConnectionStateChanged;
                    ClearSessions();
                    semaphore.Dispose();
                }
                // Set even when disposing is false, so ProcessTransactionAsync and ThrowIfDisposed
                // treat the instance as closed; repeat calls do nothing.
                disposed=true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Called first by every public operation so no work starts after disposal.
        /// </summary>
        private void ThrowIfDisposed()
        {
            if(disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
    }
}
