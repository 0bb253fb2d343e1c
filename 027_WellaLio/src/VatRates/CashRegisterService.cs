/*
 * Handles one cash register's connection. The constructor reads the register's identity from the
 * client certificate's simple name. It builds a message broker and a receipt API client from that
 * certificate and the environment, and passes OnMessage to the broker as a transaction event
 * handler. Incoming transactions go to the supplied processor delegate, and only a Completed
 * result leads to a second broker call with the message's topic. Receipt queries use the register
 * code, and topics for submitted transactions combine organization unit, register code and
 * transaction id.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using App.Serialization;
using Messages;
using Conversions;
using DeviceDiscovery;

namespace VatRates
{
    internal sealed class CashRegisterService : IDisposable
    {
        public ServiceEnvironment Environment {
            get
            {
                return this.environment;
            }
        }

        public ReceiptApiClient ReceiptApi {
            get
            {
                return this.receiptApi;
            }
        }

        /// <summary>
        /// Only the options and logger factory are checked for null. An unusable certificate name
        /// makes GetCashRegisterInfo throw ArgumentException before the broker or receipt client is
        /// created.
        /// </summary>
        public CashRegisterService(ClientOptions environmentDetails, ILoggerFactory loggerFactory, TransactionProcessor eventHandler)
        {
            if ((object)environmentDetails == null)
            {
                throw new ArgumentNullException(Strings.fx());
            }
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(Strings.cp());
            }
            this.options = environmentDetails;
            X509Certificate2 clientCertificate = environmentDetails.ClientCertificate;
            this.environment = environmentDetails.Environment;
            this.processor = eventHandler;
            this.cashRegisterInfo = CashRegisterService.GetCashRegisterInfo(clientCertificate);
            this.logger = LoggerFactoryExtensions.CreateLogger<CashRegisterService>(loggerFactory);
            this.messageBroker = new MessageBroker(LoggerFactoryExtensions.CreateLogger<MessageBroker>(loggerFactory), clientCertificate, this.Environment);
            this.messageBroker.A(new EventHandler<TransactionEventArgs>(this.OnMessage));
            this.receiptApi = new ReceiptApiClient(LoggerFactoryExtensions.CreateLogger<ReceiptApiClient>(loggerFactory), this.Environment, clientCertificate, environmentDetails.ServerCertificates);
        }

        /// <summary>
        /// There are two checks, and each throws ArgumentException if it fails. The certificate
        /// must yield a simple name, and CashRegisterInfo.A must return true for that name, giving
        /// the info through its out parameter. The second message includes the name that failed.
        /// </summary>
        private static CashRegisterInfo GetCashRegisterInfo(X509Certificate2 certificate)
        {
            string text;
            if (!CertificateExtensions.TryGetSimpleName(certificate, out text))
            {
                throw new ArgumentException(Strings.II(), Strings.Ii());
            }
            CashRegisterInfo info;
            if (!CashRegisterInfo.A(text, out info))
            {
                throw new ArgumentException(Strings.IJ() + text + Strings.W(), Strings.Ii());
            }
            return info;
        }

        /// <summary>
        /// Throws ObjectDisposedException after Dispose. The certificate's register code goes with
        /// the optional filter, which may be null.
        /// </summary>
        public Task<ReceiptCollection> GetReceiptsAsync(ReceiptFilter filter = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            this.ThrowIfDisposed();
            return this.ReceiptApi.A(this.cashRegisterInfo.CashRegisterCode, filter, cancellationToken);
        }

        public Task SubmitTransactionAsync(WellaLio.QrPaymentTransactionId id, CancellationToken cancellationToken)
        {
            string topic = this.GetTopic(id);
            this.logger.LogDebug(Strings.Ij(), new object[] { topic, id });
            return this.messageBroker.A(topic, cancellationToken);
        }

        /// <summary>
        /// Joins five parts with no extra separators: organization unit, a fixed string, register
        /// code, another fixed string and the id text. A null id is replaced by a fixed fallback
        /// string, but SubmitTransactionAsync always passes an id.
        /// </summary>
        private string GetTopic(WellaLio.QrPaymentTransactionId? id = default(WellaLio.QrPaymentTransactionId?))
        {
            string idText = id?.ToString() ?? Strings.Cg();
            return string.Format("{0}{1}{2}{3}{4}", new object[]
            {
                this.cashRegisterInfo.OrganizationUnit,
                Strings.IK(),
                this.cashRegisterInfo.CashRegisterCode,
                Strings.Cv(),
                idText
            });
        }

        /// <summary>
        /// This is async void, so each await is wrapped in try/catch. A processor exception is
        /// logged with the end-to-end id and ends handling. A failing follow-up call, made with
        /// CancellationToken.None, is only logged as a warning. Results other than Completed end
        /// handling without logging.
        /// </summary>
        private async void OnMessage(object sender, TransactionEventArgs args)
        {
            ProcessResult result;
            try
            {
                result = await this.processor(args).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, Strings.sh(), new object[] { args.Transaction.EndToEndId });
                return;
            }
            if (result == ProcessResult.Completed)
            {
                this.logger.LogDebug(Strings.sI(), new object[] { args.Topic, args.Transaction.EndToEndId });
                try
                {
                    await this.messageBroker.a(args.Topic, CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    this.logger.LogWarning(ex, Strings.si(), new object[] { args.Topic, args.Transaction.EndToEndId });
                }
            }
        }

        private void ThrowIfDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(base.GetType().FullName);
            }
        }

        /// <summary>
        /// The body runs once, and later calls do nothing. OnMessage is passed to the broker's a
        /// before the broker is disposed. With disposing false, only the flag is set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.options.Dispose();
                    this.ReceiptApi.Dispose();
                    this.messageBroker.a(new EventHandler<TransactionEventArgs>(this.OnMessage));
                    this.messageBroker.Dispose();
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Kept so Dispose can release it.
        /// </summary>
        private readonly ClientOptions options;

        private readonly MessageBroker messageBroker;

        private readonly CashRegisterInfo cashRegisterInfo;

        private readonly ILogger logger;

        private readonly TransactionProcessor processor;

        private readonly ServiceEnvironment environment;

        private readonly ReceiptApiClient receiptApi;

        private bool disposed;
    }
}
