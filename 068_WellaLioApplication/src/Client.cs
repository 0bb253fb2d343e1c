using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Extensions;
using WellaLio.Core.Printing;
using WellaLio.Core.Services;
using WellaLio.Application.Domain;
using WellaLio.Application.Extensions;
using WellaLio.Application.Services;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;

namespace WellaLio.Application
{
    /// <summary>
    /// Predstavuje klienta, ktorý predvoláva operácie nad dátovým úložiskom na evidenciu vystavených dokladov.
    /// </summary>
    public sealed class Client : IDisposable
    {
        #region Member Fields

        private readonly SWID swId;
        /// <summary>
        /// Guarded by locking on the dictionary itself.
        /// </summary>
        private readonly IDictionary<ORPCode, Task> initializeQueueTaskMap;
        private readonly RegisterTokenQueue queue;
        private readonly CachedSubjectProvider subjectProvider;
        /// <summary>
        /// Null until a registration is rejected; once set, it is never cleared by this class.
        /// </summary>
        private FailedRegisterResultContext lastFailedRegistrationResultContext;
        private bool disposedValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Inicializuje inštanciu s predvolenými hodnotami.
        /// </summary>
        private Client()
        {
            // Tasks are keyed by register code, so each register loads its stored queue
            // independently.
            this.initializeQueueTaskMap = new Dictionary<ORPCode, Task>();
            this.queue = new RegisterTokenQueue();
            // Callers get a read-only view over the same queue instance the client writes to.
            this.Queue = new ReadOnlyRegisterTokenObservableQueue(this.queue);
        }

        /// <summary>
        /// Inicializuje novú inštanciu.
        /// </summary>
        /// <param name="swId">Jedinečný identifikátor aplikácie komunikujúcej s argumentom <paramref name="garleliaClient"/>.</param>
        /// <param name="garleliaClient">Klient komunikujúci s garleLia API.</param>
        /// <param name="repository">Implementácia rozhrania služby úložiska dátových správ.</param>
        /// <param name="receiptNumberProvider">Poskytovateľ číselnej rady dokladov.</param>
        /// <param name="connectivityMonitor">Monitor pripojenia do internetu.</param>
        /// <param name="printerProvider">Poskytovateľ tlačiarne.</param>
        /// <param name="dateTimeProvider">Poskytovateľ času.</param>
        /// <param name="loggerFactory">Výrobňa loggerov.</param>
        public Client(SWID swId, IEKasaClient garleliaClient, IRecordRepository repository, IReceiptNumberProvider receiptNumberProvider, IInternetConnectivityMonitor connectivityMonitor, IPrinterProvider printerProvider, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory) : this()
        {
            this.swId = swId ?? throw new ArgumentNullException(nameof(swId));
            this.GarleLiaClient = garleliaClient ?? throw new ArgumentNullException(nameof(garleliaClient));
            this.Repository = repository ?? throw new ArgumentNullException(nameof(repository));
            this.ReceiptNumberProvider = receiptNumberProvider ?? throw new ArgumentNullException(nameof(receiptNumberProvider));
            this.PrinterProvider = printerProvider ?? throw new ArgumentNullException(nameof(printerProvider));
            this.ConnectivityMonitor = connectivityMonitor ?? throw new ArgumentNullException(nameof(connectivityMonitor));
            this.DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.Logger = (loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory))).CreateLogger<Client>();

            // The subject cache expires on change tokens raised by the repository, so stored
            // identity or certificate changes invalidate cached subjects.
            var recordRepositorySubjectChangeTokenProvider = new RecordRepositorySubjectChangeTokenProvider(repository);

            this.IdentityManager = new IdentityManager(dateTimeProvider, repository);
            this.CertificateManager = new CertificateManager(dateTimeProvider, repository);

            var cachedSubjectProviderLogger = loggerFactory.CreateLogger<CachedSubjectProvider>();
            this.subjectProvider = new CachedSubjectProvider(new ExpirationTokenProducer(recordRepositorySubjectChangeTokenProvider.GetChangeToken), dateTimeProvider, IdentityManager, CertificateManager, cachedSubjectProviderLogger);

            var queueProcessorLogger = loggerFactory.CreateLogger<RegisterTokenQueueProcessor>();
            // The processor sends queued items only while the connectivity monitor reports a
            // connection.
            this.QueueProcessor = new RegisterTokenQueueProcessor(queue, connectivityMonitor, queueProcessorLogger);
            // Subscribed here and removed in Dispose; this is how queue rejections lock the
            // client.
            this.QueueProcessor.CurrentItemChanged += this.QueueProcessor_CurrentItemChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Získa klienta komunikujúceho s garleLia API.
        /// </summary>
        private IEKasaClient GarleLiaClient { get; }

        /// <summary>
        /// Získa implementáciu rozhrania služby úložiska dátových správ.
        /// </summary>
        private IRecordRepository Repository { get; }

        /// <summary>
        /// Získa poskytovateľa číselnej rady dokladov.
        /// </summary>
        private IReceiptNumberProvider ReceiptNumberProvider { get; }

        /// <summary>
        /// Získa logger.
        /// </summary>
        private ILogger Logger { get; }

        /// <summary>
        /// Získa správcu certifikátov používaných pri registrácii dokladu.
        /// </summary>
        public ICertificateManager CertificateManager { get; }

        /// <summary>
        /// Získa správcu identít pokladnice.
        /// </summary>
        public IIdentityManager IdentityManager { get; }

        /// <summary>
        /// Získa poskytovateľa identity prevádzky a subjektu prevádzkujúcim pokladňu.
        /// </summary>
        /// <remarks>
        /// Poskytovateľ môže používať vnútornú vyrovnávaciu pamäť za účelom optimalizácie rýchlosti, z ktorej identita pochádza.
        /// </remarks>
        public ISubjectProvider SubjectProvider => this.subjectProvider;

        /// <summary>
        /// Získa readonly reprezentáciu príznakov registrácií.
        /// </summary>
        public IReadOnlyObservableQueue<IRegisterToken> Queue { get; }

        /// <summary>
        /// Získa spracovateľa readonly reprezentácie fronty registrácií.
        /// </summary>
        public RegisterTokenQueueProcessor QueueProcessor { get; }

        /// <summary>
        /// Získa poskytovateľa tlačiarne.
        /// </summary>
        private IPrinterProvider PrinterProvider { get; }

        /// <summary>
        /// Získa monitor pripojenia do internetu.
        /// </summary>
        private IInternetConnectivityMonitor ConnectivityMonitor { get; }

        /// <summary>
        /// Získa poskytovateľa času.
        /// </summary>
        private IDateTimeProvider DateTimeProvider { get; }

        #endregion

        #region Methods - RegisterReceiptAsync

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre hotovostný doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie hotovostného dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterCashRegisterReceiptRequest request, CancellationToken cancellationToken)
        {
            // The cast picks the general overload; each typed overload only narrows which request
            // types can be passed.
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre hotovostný doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie hotovostného dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterCashRegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre paragonový doklad.
        /// </summary>
        /// <param name="receipt">Požiadavka registrácie paragonového dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="receipt"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterParagonReceiptRequest receipt, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)receipt, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre paragonový doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie paragonového dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterParagonReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre faktúrový doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie faktúrového dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceReceiptRequest request, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre faktúrový doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie faktúrového dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre faktúrový paragonový doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie faktúrového paragonového dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceParagonReceiptRequest request, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre faktúrový paragonový doklad.
        /// </summary>
        /// <param name="receipt">Požiadavka registrácie faktúrového paragonového dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="receipt"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceParagonReceiptRequest receipt, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)receipt, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre chybný doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie chybného dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvalidReceiptRequest request, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre chybný doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie chybného dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvalidReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad vkladu.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu vkladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterDepositReceiptRequest request, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad vkladu.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu vkladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterDepositReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad výberu.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu výberu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterWithdrawReceiptRequest request, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad výberu.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu výberu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ArgumentException">Zvolený kontext tlače je pre daný typ nepodporovaný.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterWithdrawReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            return this.RegisterReceiptAsync((RegisterReceiptRequest)request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad.
        /// </summary>
        /// <remarks>
        /// Ak existuje registrácia požiadavky s rovnakým identifikátorom pokladnice, identifikátorom dokladu, alebo externým identifikátorom,
        /// výsledná operácia nebude vykonaná.
        /// </remarks>
        /// <param name="request">Požiadavka registrácie dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterReceiptRequest request, CancellationToken cancellationToken)
        {
            // The default printer name is resolved here; the full overload resolves it again and
            // treats a matching name as the default printer.
            var printContext = new RegisterReceiptPrintContext(this.PrinterProvider.GetDefaultPrinterName());
            return this.RegisterReceiptAsync(request, printContext, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre doklad s rovnakým identifikátorom.
        /// </summary>
        /// <remarks>
        /// Ak existuje registrácia požiadavky s rovnakým identifikátorom pokladnice, identifikátorom dokladu, alebo externým identifikátorom,
        /// vráti sa výsledok konkrétnej registrácie, ak id pokladnice, id a obsah dokladu sú rovnaké.
        /// V opačnom prípade tejto metóde nie je umožnené zaregistrovať rôzny doklad pod rovnaký identifikátor pokladnice.
        /// </remarks>
        /// <param name="request">Požiadavka registrácie dokladu.</param>
        /// <param name="printContext">Kontext tlače.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));
            if (printContext is null) throw new ArgumentNullException(nameof(printContext));

            var stopwatch = Stopwatch.StartNew();

            var defaultPrinterName = this.PrinterProvider.GetDefaultPrinterName();
            var printerName = printContext.PrinterName ?? defaultPrinterName;

            // Printer names are compared as strings; a null context name means the default
            // printer.
            bool isDefaultPrinterUsed = printerName == defaultPrinterName;
            if (!isDefaultPrinterUsed)
            {
                // These receipt types may only be printed on the default printer; any other choice
                // fails before anything is stored or sent.
                switch (request.Data)
                {
                    case ParagonReceipt _:
                    case InvoiceParagonReceipt _:
                    case CashTransferReceiptBase _:
                        throw new ArgumentException($"Pre daný typ dokladu nie je možné určiť inú, ako predvolenú tlačiareň.", nameof(printerName));
                }
            }

            // Argument checks come first, so a null request on a disposed client throws
            // ArgumentNullException rather than ObjectDisposedException.
            this.ThrowIfDisposed();
            // Non-forced, so a register whose stored queue was already loaded is not queried again
            // on every receipt.
            this.BeginProcessUnprocessedRequests(request.Data.CashRegisterCode, false);
            cancellationToken.ThrowIfCancellationRequested();
            // Once any registration was rejected by the service, every further registration, queue
            // start and queue processing call throws ClientLockedException until a new client is
            // created; nothing in this class clears the lock.
            this.ThrowOnLastRegistrationRequestFailure();

            var printer = this.PrinterProvider.GetPrinter(printerName);
            var subject = await this.SubjectProvider.GetAsync(request.Data.CashRegisterCode, cancellationToken).ConfigureAwait(false);
            // The same time is used for the receipt number selection and the request, so both fall
            // in the same period.
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            var receiptNumberSelector = new ReceiptNumberSelector(request.Data.CashRegisterCode, now);
            // The token reserves the next number for this register and period; it must be applied
            // or released, which the try/finally below guarantees.
            var receiptNumberToken = await this.ReceiptNumberProvider.TakeNextAsync(receiptNumberSelector, cancellationToken).ConfigureAwait(false);

            try
            {
                var uuid = Guid.NewGuid();
                var id = receiptNumberToken.Id;
                var registrationRequest = request.CreateRegistrationRequest(this.swId, uuid, id.Number, now, subject);
                IEKasaClientResponse<ReceiptRegistrationResult> garleLiaResponse = default;
                var requestTimedOutOrFailed = false;

                var garleLiaRequest = this.GarleLiaClient.CreateRequest(registrationRequest, subject.Certificate.X509Certificate2);
                var requestContent = garleLiaRequest.ReadContentAsString();
                var requestRecord = new ReceiptRegistrationRequestRecord(registrationRequest, requestContent);

                // Checked before the drawer opens and before anything is stored, so an unready
                // printer rejects the receipt without using a receipt number or writing a record.
                await this.ThrowOnPrinterError(printer, cancellationToken).ConfigureAwait(false);

                var printingOptions = printContext.Options;
                if (printingOptions is PosPrintingOptions posPrintingOptions)
                {
                    if (posPrintingOptions.OpenDrawer == true)
                    {
                        // The drawer opens before the request is stored or sent. OpenDrawer is
                        // then cleared so the printing call below, which gets the same options
                        // object, does not open it a second time.
                        await printer.OpenDrawerAsync(default, cancellationToken).ConfigureAwait(false);

                        posPrintingOptions.OpenDrawer = false;
                    }
                }

                // The request record is written before the service is contacted, so a receipt that
                // later times out already exists in storage and can be picked up by the queue.
                try
                {
                    await this.Repository.InsertAsync(requestRecord, cancellationToken).ConfigureAwait(false);
                }
                catch (DuplicateRegistrationRequestExternalIdStorageException)
                {
                    // A duplicate external id is accepted only as a repeat of the same receipt:
                    // the stored registration is returned when its data rebuilds to a receipt
                    // equal to this request. Any other match, or no match, rethrows the storage
                    // exception.
                    var findingResult = await this.FindRegistrationByExternalIdAsync(requestRecord.Request.Data.CashRegisterCode, requestRecord.Request.ExternalId, cancellationToken).ConfigureAwait(false);
                    // The returned stored result is not printed again and no new receipt number is
                    // applied.
                    if (findingResult is not null && findingResult is RegisterReceiptResult receiptResult && receiptResult.Request.Data.CreateReceipt().Equals(request.Data))
                        return receiptResult;

                    throw;
                }

                // The receipt number is applied only after the request record is stored, so a
                // duplicate external id or a storage failure above leaves the number unapplied and
                // the finally block releases it for reuse. From here on the number is spent even
                // if the network call fails.
                await receiptNumberToken.ApplyAsync(CancellationToken.None).ConfigureAwait(false);

                try
                {
                    // Only TimeoutException and NetworkException turn the call into an offline
                    // registration; any other exception propagates with the request already stored
                    // and the receipt number already applied.
                    garleLiaResponse = await garleLiaRequest.GetResponseAsync(cancellationToken).ConfigureAwait(false);
                }
                catch (TimeoutException ex)
                {
                    requestTimedOutOrFailed = true;
                    this.Logger.LogWarning(ex, "Čas požiadavky '{RequestUuid}' zaevidovania dokladu pre pokladňu '{CashRegisterCode}' vypršal.", registrationRequest.Header.UUID, (string)request.Data.CashRegisterCode);
                }
                catch (NetworkException ex)
                {
                    requestTimedOutOrFailed = true;
                    this.Logger.LogError(ex, "Požiadavka '{RequestUuid}' zaevidovania dokladu pre pokladňu '{CashRegisterCode}' zlyhala.", registrationRequest.Header.UUID, (string)request.Data.CashRegisterCode);
                }

                // Time is read again after the call so the response record and the retry request
                // carry the time the outcome was known, not when the request was built.
                now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                RegisterReceiptResult result;

                if (requestTimedOutOrFailed)
                {
                    // On failure the total time since the method started is measured, so time
                    // spent on subject lookup and storage counts toward the minimum wait.
                    stopwatch.Stop();
                    await this.WaitMinRequestTimeoutAsync(stopwatch.Elapsed, cancellationToken).ConfigureAwait(false);

                    // A result without a service response; the receipt is still printed and the
                    // request is resent through the queue.
                    result = RegisterReceiptResult.Create(registrationRequest);

                    // A failed request is always printed on the default printer, even when the
                    // caller chose another one.
                    if (!isDefaultPrinterUsed)
                    {
                        printer = this.PrinterProvider.GetDefaultPrinter();
                        isDefaultPrinterUsed = true;
                    }
                    // The retry gets a new UUID and is queued; the stored original remains, so the
                    // queue works from the new request.
                    this.CreateAndProcessRetryRequest(now, registrationRequest);
                }
                else
                {
                    // The response is stored whether or not the service accepted the request, so a
                    // rejection is also kept.
                    var responseRecord = CreateReceiptRegistrationResponseRecord(now, registrationRequest.Header.UUID, garleLiaResponse);
                    await this.Repository.InsertAsync(responseRecord, cancellationToken).ConfigureAwait(false);

                    // A rejection locks the client for later calls but the current receipt still
                    // gets a result and is printed.
                    if (!garleLiaResponse.IsSuccessful)
                    {
                        this.OnGarleLiaRegistrationError(registrationRequest, garleLiaResponse.Error);
                    }

                    result = RegisterReceiptResult.Create(registrationRequest, garleLiaResponse);
                }

                try
                {
                    // garleLiaResponse is still default here when the request failed; the print
                    // context is built from the request alone in that case.
                    var printContextBuilder = ReceiptPrintContext.Create(subject.Identity, registrationRequest, garleLiaResponse);
                    await printer.PrintReceiptAsync(printContextBuilder, printContext.Options, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // A printing failure is reported after the registration is already stored and,
                    // if online, accepted; the receipt is not registered again when printing is
                    // repeated.
                    throw new PrintReceiptException(printerName, id, registrationRequest.ExternalId, ex);
                }

                return result;
            }
            finally
            {
                // Runs on every exit path. After ApplyAsync has run, releasing is expected to have
                // no effect on the number already used; before it, the number goes back to the
                // provider.
                receiptNumberToken.TryRelease();
            }
        }

        #endregion

        #region Methods - RegisterLocationAsync

        /// <summary>
        /// Asynchrónne vytvorí registračnú požiadavku na správu údajov pre polohu pokladníc.
        /// </summary>
        /// <param name="request">Požiadavka registrácie polohy pokladníc.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu polohy.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterLocationResult> RegisterLocationAsync(RegisterLocationRequest request, CancellationToken cancellationToken)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));

            // Started before any work so the minimum wait on failure counts the whole call.
            var stopwatch = Stopwatch.StartNew();

            this.ThrowIfDisposed();
            this.BeginProcessUnprocessedRequests(request.Data.CashRegisterCode, false);
            cancellationToken.ThrowIfCancellationRequested();
            this.ThrowOnLastRegistrationRequestFailure();

            var subject = await this.SubjectProvider.GetAsync(request.Data.CashRegisterCode, cancellationToken).ConfigureAwait(false);
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            var uuid = Guid.NewGuid();
            var registrationRequest = request.CreateRegistrationRequest(this.swId, uuid, now, subject.Identity);
            var garleLiaRequest = this.GarleLiaClient.CreateRequest(registrationRequest, subject.Certificate.X509Certificate2);

            var requestContent = garleLiaRequest.ReadContentAsString();
            var requestRecord = new LocationRegistrationRequestRecord(registrationRequest, requestContent);

            try
            {
                // Unlike receipts, no receipt number is involved, so a storage failure here leaves
                // nothing to release.
                await this.Repository.InsertAsync(requestRecord, cancellationToken).ConfigureAwait(false);
            }
            catch (DuplicateRegistrationRequestIdStorageException)
            {
                // A duplicate request id is never treated as a repeat and always propagates.
                throw;
            }
            catch (DuplicateRegistrationRequestExternalIdStorageException)
            {
                // A duplicate external id returns the stored location only when it rebuilds to the
                // same location data; otherwise the storage exception is rethrown.
                var findingResult = await this.FindRegistrationByExternalIdAsync(requestRecord.Request.Data.CashRegisterCode, requestRecord.Request.ExternalId, cancellationToken).ConfigureAwait(false);
                if (findingResult is not null && findingResult is RegisterLocationResult locationResult && locationResult.Request.Data.CreateLocation().Equals(request.Data))
                    return locationResult;

                throw;
            }

            IEKasaClientResponse<LocationRegistrationResult> garleLiaResponse = default;
            var requestTimedOutOrFailed = false;

            try
            {
                garleLiaResponse = await garleLiaRequest.GetResponseAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (TimeoutException ex)
            {
                requestTimedOutOrFailed = true;
                this.Logger.LogWarning(ex, "Čas požiadavky '{RequestUuid}' zaevidovania polohy pre pokladňu '{CashRegisterCode}' vypršal.", registrationRequest.Header.UUID, (string)request.Data.CashRegisterCode);
            }
            catch (NetworkException ex)
            {
                requestTimedOutOrFailed = true;
                this.Logger.LogError(ex, "Požiadavka '{RequestUuid}' zaevidovania polohy pre pokladňu '{CashRegisterCode}' zlyhala.", registrationRequest.Header.UUID, (string)request.Data.CashRegisterCode);
            }

            now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            RegisterLocationResult result;
            if (requestTimedOutOrFailed)
            {
                stopwatch.Stop();
                await this.WaitMinRequestTimeoutAsync(stopwatch.Elapsed, cancellationToken).ConfigureAwait(false);

                result = RegisterLocationResult.Create(registrationRequest);
                // Location retries go through the same queue as receipts.
                this.CreateAndProcessRetryRequest(now, registrationRequest);
            }
            else
            {
                var responseRecord = CreateLocationRegistrationResponseRecord(now, registrationRequest.Header.UUID, garleLiaResponse);
                await this.Repository.InsertAsync(responseRecord, cancellationToken).ConfigureAwait(false);

                if (!garleLiaResponse.IsSuccessful)
                {
                    this.OnGarleLiaRegistrationError(registrationRequest, garleLiaResponse.Error);
                }

                // A rejection produces a result carrying the service error and also locks the
                // client for later calls.
                if (garleLiaResponse.IsSuccessful)
                {
                    result = RegisterLocationResult.Create(registrationRequest, garleLiaResponse.Result);
                }
                else
                {
                    result = RegisterLocationResult.Create(registrationRequest, garleLiaResponse.Error.GarleLiaError);
                }
            }

            return result;
        }

        /// <summary>
        /// Získa posledné registrácie polohy.
        /// </summary>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu polohy.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<IReadOnlyList<RegisterLocationResult>> GetLatestLocationsAsync(CancellationToken cancellationToken)
        {
            // An empty filter returns the latest location of every register in storage.
            var filter = new LocationRegistrationFilter();
            var records = await this.Repository.FindLatestLocationRegistrationsAsync(filter, cancellationToken).ConfigureAwait(false);
            return records.Select(RegisterLocationResult.Create).ToReadOnlyCollection();
        }

        /// <summary>
        /// Získa najnovšiu registráciu polohy pre pokladnicu s definovaným kódom.
        /// </summary>
        /// <param name="cashRegisterCode">Kód evidenčnej pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba spracovania pri tvorbe požiadavky na evidenciu polohy.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterLocationResult> FindLatestLocationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            var recordExchange = await this.Repository.FindLatestLocationRegistrationAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            // Returns null when the register has no stored location.
            return recordExchange is not null
                ? RegisterLocationResult.Create(recordExchange)
                : null;
        }

        #endregion

        #region Methods - FindReceiptAsync

        /// <summary>
        /// Nájde jeden doklad, ktorý vyhovuje filtru a vráti výsledok o registrácii tohto dokladu.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="InvalidOperationException">Viacero záznamov vyhovuje dopytu.</exception>
        /// <exception cref="ReceiptNotFoundException">Žiaden záznam nevyhovuje dopytu.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterReceiptResult> FindReceiptAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var recordExchange = await this.FindReceiptRegistrationAsync(filter, cancellationToken).ConfigureAwait(false);
            // FindReceiptRegistrationAsync throws instead of returning null, so the null branch is
            // not reached through it.
            return recordExchange is not null ? RegisterReceiptResult.Create(recordExchange) : default;
        }

        /// <summary>
        /// Nájde jeden doklad, ktorý vyhovuje filtru a vráti požiadavku garleLia na evidenciu tržieb.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="InvalidOperationException">Viacero záznamov vyhovuje dopytu.</exception>
        /// <exception cref="ReceiptNotFoundException">Žiaden záznam nevyhovuje dopytu.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<ReceiptRegistrationRecordExchange> FindReceiptRegistrationAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var fil = filter.CreateRegistrationFilter();
            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(fil, cancellationToken).ConfigureAwait(false);
            // Exactly one match is required: none throws ReceiptNotFoundException, more than one
            // throws InvalidOperationException. The cast assumes the filter only matches receipt
            // registrations.
            switch (filteredRecordExchanges.Count)
            {
                case 0:
                    throw new ReceiptNotFoundException("Dopytu nevyhovuje žiaden záznam.");

                case 1:
                    return (ReceiptRegistrationRecordExchange)filteredRecordExchanges[0];

                default:
                    throw new InvalidOperationException("Dopytu vyhovuje viacero záznamov.");
            }
        }

        #endregion

        #region Methods - FindRegistrationAsync

        /// <summary>
        /// Nájde jednu požiadavku, ktorá vyhovuje filtru a vráti výsledok o registrácii tejto požiadavky.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="id">Jedinečný identifikátor požiadavky registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterResult> FindRegistrationByIdAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            var filter = new RegistrationFilter
            {
                CashRegisterCode = cashRegisterCode,
                Id = id,
            };

            return await this.FindSingleRegistrationAsync(filter, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Nájde jednu požiadavku, ktorá vyhovuje filtru a vráti výsledok o registrácii tejto požiadavky.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="externalId">Externý jedinečný identifikátor požiadavky registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> alebo <paramref name="externalId"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<RegisterResult> FindRegistrationByExternalIdAsync(ORPCode cashRegisterCode, ID externalId, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            if (externalId is null)
                throw new ArgumentNullException(nameof(externalId));

            var filter = new RegistrationFilter
            {
                CashRegisterCode = cashRegisterCode,
                ExternalId = externalId,
            };

            return await this.FindSingleRegistrationAsync(filter, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Nájde jednu požiadavku, ktorá vyhovuje filtru a vráti výsledok o registrácii tejto požiadavky.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<RegisterResult> FindSingleRegistrationAsync(RegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(filter, cancellationToken).ConfigureAwait(false);
            // More than one match throws; none returns null instead of throwing, unlike the
            // receipt lookup.
            if (filteredRecordExchanges.Count > 1)
                throw new InvalidOperationException("Dopytu vyhovuje viacero záznamov.");

            var firstRecordExchange = filteredRecordExchanges.FirstOrDefault();
            var registerResult = firstRecordExchange?.CreateRegisterResult();

            return registerResult;
        }

        /// <summary>
        /// Nájde požiadavky, ktoré vyhovujú filtru a vráti výsledky o registrácii týchto požiadaviek.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<IReadOnlyList<RegisterResult>> FindRegistrationsAsync(RegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(filter, cancellationToken).ConfigureAwait(false);
            return filteredRecordExchanges.Select(i => i.CreateRegisterResult()).ToReadOnlyCollection();
        }

        /// <summary>
        /// Nájde požiadavky, ktoré vyhovujú filtru a vráti výsledky o registrácii týchto požiadaviek.
        /// </summary>
        /// <param name="query">Informácie z ktorých sa vyhľadávajú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="query"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<QueryResult<RegisterResult>> FindRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(query, cancellationToken).ConfigureAwait(false);
            var result = filteredRecordExchanges.Project(i => i.CreateRegisterResult());
            return result;
        }

        /// <summary>
        /// Určí počet požiadaviek, ktoré vyhovujú filtru.
        /// </summary>
        /// <param name="query">Informácie z ktorých sa vyhľadávajú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="query"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            return this.Repository.CountRegistrationsAsync(query, cancellationToken);
        }

        #endregion

        #region Methods - FindReceiptRegistrationAsync

        /// <summary>
        /// Nájde požiadavky, ktoré vyhovujú filtru a vráti výsledky o registrácii týchto požiadaviek.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<IReadOnlyList<RegisterReceiptResult>> FindReceiptRegistrationsAsync(ReceiptRegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var registrationFilter = filter.CreateRegistrationFilter();
            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(registrationFilter, cancellationToken).ConfigureAwait(false);
            // The cast assumes the receipt filter returns only receipt registrations; any other
            // record type throws InvalidCastException.
            return filteredRecordExchanges.Select(i => ((ReceiptRegistrationRecordExchange)i).CreateRegisterReceiptResult()).ToReadOnlyCollection();
        }

        /// <summary>
        /// Nájde požiadavky, ktoré vyhovujú filtru a vráti výsledky o registrácii týchto požiadaviek.
        /// </summary>
        /// <param name="query">Informácie z ktorých sa vyhľadávajú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="query"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<QueryResult<RegisterReceiptResult>> FindReceiptRegistrationsAsync(ReceiptRegistrationQuery query, CancellationToken cancellationToken)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var registrationQuery = query.CreateRegistrationQuery();
            var filteredRecordExchanges = await this.Repository.FindRegistrationsAsync(registrationQuery, cancellationToken).ConfigureAwait(false);
            var result = filteredRecordExchanges.Project(i => ((ReceiptRegistrationRecordExchange)i).CreateRegisterReceiptResult());
            return result;
        }

        /// <summary>
        /// Získa identifikátor, ktorý by bol vytvorený pre ďalší doklad aj keby nebol aktuálne nastavený ako aktálny doklad.
        /// </summary>
        /// <remarks>
        /// Identifikátor dokladu nezodpovedá unikátnemu identifikátoru požiadavky evidencie, ktorý je zároveň unikátnym identifikátorom požiadavky. Číslo dokladu sa môže v rámci požiadaviek zopakovať.
        /// </remarks>
        /// <param name="cashRegisterCode">Jedinečný identifikátor evidenčnej pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> bol nulový.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task<ReceiptId> GetNextReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            // Only reads the next number; it is not reserved, so a receipt registered afterwards
            // can get a different number.
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            var receiptNumberSelector = new ReceiptNumberSelector(cashRegisterCode, now);
            return await this.ReceiptNumberProvider.GetNextAsync(receiptNumberSelector, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Získa identifikátor dokladu vytvoreného vo výsledku evidencie pokladnice s najvyšším skutočným číslom.
        /// </summary>
        /// <remarks>
        /// Identifikátor dokladu nezodpovedá unikátnemu identifikátoru požiadavky evidencie, ktorý je zároveň unikátnym identifikátorom požiadavky. Číslo dokladu sa môže v rámci požiadaviek zopakovať.
        /// </remarks>
        /// <param name="cashRegisterCode">Jedinečný identifikátor evidenčnej pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<ReceiptId> GetStorageLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            return this.Repository.FindLastReceiptIdAsync(cashRegisterCode, cancellationToken);
        }

        #endregion

        #region Methods - PrintReceipt

        /// <summary>
        /// Vykoná tlač kópie dokladu.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="id">Jedinečný identifikátor požiadavky registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> bol nulový.</exception>
        /// <exception cref="ReceiptNotFoundException">Požadovaný doklad nebol nájdený.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task PrintReceiptCopyAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            var filter = new SingleReceiptRegistrationFilter(cashRegisterCode, id);
            return this.PrintReceiptCopyAsync(filter, cancellationToken);
        }

        /// <summary>
        /// Vykoná tlač kópie dokladu.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="externalId">Externý jedinečný identifikátor požiadavky registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> alebo <paramref name="externalId"/> bol nulový.</exception>
        /// <exception cref="ReceiptNotFoundException">Požadovaný doklad nebol nájdený.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task PrintReceiptCopyAsync(ORPCode cashRegisterCode, ID externalId, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            if (externalId is null)
                throw new ArgumentNullException(nameof(externalId));

            var filter = new SingleReceiptRegistrationFilter(cashRegisterCode, externalId);
            return this.PrintReceiptCopyAsync(filter, cancellationToken);
        }

        /// <summary>
        /// Vykoná tlač kópie dokladu.
        /// </summary>
        /// <param name="receiptId">Identifikátor vystaveného dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="receiptId"/> bol nulový.</exception>
        /// <exception cref="ReceiptNotFoundException">Požadovaný doklad nebol nájdený.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task PrintReceiptCopyAsync(ReceiptId receiptId, CancellationToken cancellationToken)
        {
            if (receiptId is null)
                throw new ArgumentNullException(nameof(receiptId));

            var receiptRegistrationRecordExchange = await this.Repository.FindReceiptRegistrationAsync(receiptId, cancellationToken).ConfigureAwait(false);
            if (receiptRegistrationRecordExchange is null)
                throw new ReceiptNotFoundException($"Doklad č.{receiptId.Number} vytvorený {receiptId.Month}/{receiptId.Year} nebol nájdený pre registračnú pokladňu '{receiptId.CashRegisterCode}'.");

            await this.PrintReceiptCopyAsync(receiptRegistrationRecordExchange.RequestRecord, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Vykoná tlač kópie dokladu.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú doklady.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="InvalidOperationException">Viacero záznamov vyhovuje dopytu.</exception>
        /// <exception cref="ReceiptNotFoundException">Žiaden záznam nevyhovuje dopytu.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task PrintReceiptCopyAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken)
        {
            var recordExchange = await this.FindReceiptRegistrationAsync(filter, cancellationToken).ConfigureAwait(false);
            await this.PrintReceiptCopyAsync(recordExchange.RequestRecord, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Vykoná tlač kópie dokladu.
        /// </summary>
        /// <param name="receiptRegistrationRequestRecord">Informácie o dokladu ktorého kópia sa má vytlačiť.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="receiptRegistrationRequestRecord"/> bol nulový.</exception>
        private async Task PrintReceiptCopyAsync(ReceiptRegistrationRequestRecord receiptRegistrationRequestRecord, CancellationToken cancellationToken)
        {
            if (receiptRegistrationRequestRecord is null)
                throw new ArgumentNullException(nameof(receiptRegistrationRequestRecord));

            // Copies always print on the default printer with default options.
            var printerName = this.PrinterProvider.GetDefaultPrinterName();
            var printer = this.PrinterProvider.GetPrinter(printerName);
            // The identity is looked up for the register at the time the original request was
            // created, so a copy shows the identity valid then, not the current one.
            var utcDateTime = receiptRegistrationRequestRecord.CreateDate;
            var dateRange = new DateTimeOffsetRange(utcDateTime);
            var identityQuery = new SingleIdentityQuery(receiptRegistrationRequestRecord.Request.Data.CashRegisterCode, dateRange);
            var identity = await this.IdentityManager.GetSingleAsync(identityQuery, cancellationToken).ConfigureAwait(false);
            var printContext = new ReceiptCopyPrintContext(identity, receiptRegistrationRequestRecord.Request);
            var printerOptions = new PrintingOptions();

            try
            {
                await printer.PrintReceiptCopyAsync(printContext, printerOptions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                var externalId = receiptRegistrationRequestRecord.Request.ExternalId;
                var receiptId = receiptRegistrationRequestRecord.Request.Data.GetReceiptId();
                throw new PrintReceiptException("Tlač kópie dokladu zlyhala.", printerName, receiptId, externalId, ex);
            }
        }

        #endregion

        #region Methods - ProcessQueue

        /// <summary>
        /// Spustí na pozadí spracovanie nespracovaných požiadaviek.
        /// </summary>
        /// <param name="cashRegisterCode">Kód pokladnice.</param>
        public void BeginProcessUnprocessedRequests(ORPCode cashRegisterCode)
        {
            this.BeginProcessUnprocessedRequests(cashRegisterCode, true);
        }

        /// <summary>
        /// Spustí na pozadí spracovanie nespracovaných požiadaviek.
        /// </summary>
        private void BeginProcessUnprocessedRequests(ORPCode cashRegisterCode, bool force)
        {
            this.ThrowIfDisposed();
            this.ThrowOnLastRegistrationRequestFailure();
            var cancellationToken = CancellationToken.None;
            // Fire and forget: the caller does not wait for the queue to load. Failures are only
            // logged through InitializeQueueAsyncFailed, and the queue is processed only when
            // loading ran to completion.
            var initializeTask = Task.Run(() => this.InitializeQueueAsync(cashRegisterCode, force, cancellationToken));
            // A faulted initialization is logged and marked handled; it never reaches the caller
            // and does not lock the client.
            initializeTask.OnFaulted(t => this.InitializeQueueAsyncFailed(cashRegisterCode, t.Exception));
            initializeTask.OnRanToCompletion(t => this.ProcessQueue());
        }

        /// <summary>
        /// Obsluhuje zlyhanie spracovávania.
        /// </summary>
        /// <param name="cashRegisterCode">Kód pokladnice.</param>
        /// <param name="exception">Error.</param>
        private void InitializeQueueAsyncFailed(ORPCode cashRegisterCode, AggregateException exception)
        {
            exception.Handle(e => this.HandleInitializeQueueAsyncFailure(cashRegisterCode, e));
        }

        /// <summary>
        /// Spracuje zlyhanie inicializovania fronty.
        /// </summary>
        private bool HandleInitializeQueueAsyncFailure(ORPCode cashRegisterCode, Exception exception)
        {
            this.Logger.LogError(exception, "Inicializácia fronty pre pokladňu '{CashRegisterCode}' zlyhala.", (string)cashRegisterCode);
            // Returning true tells AggregateException.Handle that every inner exception is
            // handled, so nothing is rethrown from the continuation.
            return true;
        }

        /// <summary>
        /// Asynchrónne spustí spracovanie nespracovaných požiadaviek.
        /// </summary>
        /// <param name="cashRegisterCode">Kód pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task ProcessUnprocessedRequestsAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            this.ThrowOnLastRegistrationRequestFailure();
            await this.InitializeQueueAsync(cashRegisterCode, true, cancellationToken).ConfigureAwait(false);
            this.ProcessQueue();
        }

        /// <summary>
        /// Spustí spracovanie nespracovaných požiadaviek.
        /// </summary>
        private void ProcessQueue()
        {
            this.ThrowIfDisposed();
            this.ThrowOnLastRegistrationRequestFailure();
            this.QueueProcessor.Process();
        }

        #endregion

        #region Methods - PrintRequestsAsync

        /// <summary>
        /// Asynchrónne vytlačí zoznam záznamov zo stavu nečinnosti.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú záznamy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="PrinterException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task PrintUnprocessedRequestsAsync(UnprocessedRegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            var registrationFilter = filter.CreateRegistrationFilter();
            return this.PrintRequestsAsync(registrationFilter, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytlačí zoznam záznamov.
        /// </summary>
        /// <param name="filter">Informácie z ktorých sa filtrujú záznamy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="filter"/> bol nulový.</exception>
        /// <exception cref="PrinterException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task PrintRequestsAsync(RegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
                throw new ArgumentNullException(nameof(filter));

            // The register code is required because the last location and the printed header are
            // per register.
            if (filter.CashRegisterCode is null)
                throw new ArgumentException($"Kód pokladnice musí byť špecifikovaný.", nameof(filter));

            var printer = this.PrinterProvider.GetDefaultPrinter();
            var cashRegisterCode = filter.CashRegisterCode;
            var swId = this.swId;
            var requests = await this.Repository.FindRegistrationsAsync(filter, cancellationToken).ConfigureAwait(false);
            // Printed in the order the requests were dated, regardless of storage order.
            var orderedRequests = requests
                .Select(i => i.RequestRecord.Request)
                .OrderBy(i => i.Header.RequestDate)
                .ToReadOnlyCollection();

            // May be null when the register has no location registration; the printout is then
            // made without one.
            var locationExchange = await this.Repository.FindLatestLocationRegistrationAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            var lastLocation = locationExchange?.RequestRecord.Request;

            var printDate = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            await this.ThrowOnPrinterError(printer, cancellationToken).ConfigureAwait(false);

            var printContext = new RequestsPrintContext(printDate, lastLocation, cashRegisterCode, swId, filter, orderedRequests);

            try
            {
                var printingOptions = new PrintingOptions();
                await printer.PrintRequestsAsync(printContext, printingOptions, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ex is not PrinterException)
            {
                throw new PrinterException($"Tlač dátových správ zlyhala.", ex);
            }
        }

        #endregion

        #region Methods - DataStorage

        /// <summary>
        /// Vráti informácie o úložisku dokladov.
        /// </summary>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba získavania informácií o úložisku dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();
            return this.Repository.GetStorageInfoAsync(cancellationToken);
        }

        /// <summary>
        /// Vykoná obnovu dátového úložiska.
        /// </summary>
        /// <param name="progress">Inštancia na ohlasovanie postupu obnovy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task RestoreIndexTableAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
        {
            // The parameterless form always uses the destructive mode.
            return this.RestoreIndexTableAsync(IndexTableRestorationMode.Destructive, progress, cancellationToken);
        }

        /// <summary>
        /// Vykoná obnovu dátového úložiska.
        /// </summary>
        /// <param name="mode">Spôsob obnovy.</param>
        /// <param name="progress">Inštancia na ohlasovanie postupu obnovy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
        {
            return this.Repository.RestoreIndexTableAsync(mode, progress, cancellationToken);
        }

        /// <summary>
        /// Vráti stav indexovej tabuľky dátového úložiska.
        /// </summary>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken)
        {
            return this.Repository.GetIndexTableStatusAsync(cancellationToken);
        }

        /// <summary>
        /// Získa inštanciu na streamovanie pamäte.
        /// </summary>
        public IMemoryStreamer GetMemoryStreamer()
        {
            return this.Repository.MemoryStreamer;
        }

        #endregion

        #region Methods - Printer

        /// <summary>
        /// Asynchrónne otvorí zásuvku pripojenú k tlačiarni.
        /// </summary>
        /// <param name="pin">Voliteľne určený pin, ak je zásuvka k tlačiarni pripojená fyzicky.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task OpenDrawerAsync(DrawerPin? pin, CancellationToken cancellationToken)
        {
            return this.PrinterProvider.GetDefaultPrinter().OpenDrawerAsync(pin, cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vráti informácie o stave tlačiarne.
        /// </summary>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="PrinterException">Vyskytla sa chyba pri získavaní informácií o stave tlačiarne.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public Task<PrinterStatus> GetPrinterStatusAsync(CancellationToken cancellationToken)
        {
            return this.PrinterProvider.GetDefaultPrinter().GetStatusAsync(cancellationToken);
        }

        /// <summary>
        /// Asynchrónne vytlačí obyčajný text.
        /// </summary>
        /// <param name="printContext">Kontext tlače textu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="PrinterException">Vyskytla sa chyba pri tlači textu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        public async Task PrintTextAsync(TextPrintContext printContext, CancellationToken cancellationToken)
        {
            if (printContext is null)
                throw new ArgumentNullException(nameof(printContext));

            var printer = this.PrinterProvider.GetDefaultPrinter();
            var printingOptions = new PrintingOptions();
            NonfiscalReceiptPrintContext context;

            // Without a register code the text is printed with no identity.
            if (printContext.CashRegisterCode is not null)
            {
                var subject = await this.SubjectProvider.GetAsync(printContext.CashRegisterCode, cancellationToken);
                context = new NonfiscalReceiptPrintContext(printContext.Text, subject.Identity);
            }
            else
            {
                context = new NonfiscalReceiptPrintContext(printContext.Text, (Identity)null);
            }

            await this.ThrowOnPrinterError(printer, cancellationToken).ConfigureAwait(false);
            await printer.PrintTextAsync(context, printingOptions, cancellationToken).ConfigureAwait(false);
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Pridá požiadavku do fronty spracovania.
        /// </summary>
        /// <param name="registerToken">Inštancia príznaku registrácie dokladu.</param>
        private void Enqueue(RegisterToken registerToken)
        {
            if (registerToken is null)
                throw new ArgumentNullException(nameof(registerToken));

            this.ThrowIfDisposed();

            lock (this.queue.SyncRoot)
            {
                // The queue is processed only when the token was actually added; processing starts
                // while the queue lock is still held.
                var enqueued = this.queue.Enqueue(registerToken);
                if (enqueued)
                {
                    this.ProcessQueue();
                }
            }
        }

        /// <summary>
        /// Asynchrónne inicializruje frontu na nespracovane poziadavky.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="force">Určuje či asynchrónna inicializácia bude opätovne vykonaná aj keby už bola iniciovaná.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private Task InitializeQueueAsync(ORPCode cashRegisterCode, bool force, CancellationToken cancellationToken)
        {
            lock (this.initializeQueueTaskMap)
            {
                // A new initialization task starts when none exists for this register, when
                // forced, or when the previous one was canceled or faulted. A task that is still
                // running or has completed is reused, so a non-forced call never loads stored
                // requests twice for the same register.
                if (!this.initializeQueueTaskMap.TryGetValue(cashRegisterCode, out var currentTask) || force || currentTask is null || currentTask.IsCanceled || currentTask.IsFaulted)
                {
                    // Task.Run keeps the storage query off the caller's thread while the
                    // dictionary lock is held only long enough to swap the entry.
                    this.initializeQueueTaskMap[cashRegisterCode] = Task.Run(() => this.InitializeQueueAsyncImpl(cashRegisterCode, cancellationToken));
                }

                // Read back from the map instead of returning the local task, so every caller
                // under the lock gets the same task for this register.
                return this.initializeQueueTaskMap[cashRegisterCode];
            }
        }

        /// <summary>
        /// Asynchrónne inicializruje frontu na nespracované požiadavky.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task InitializeQueueAsyncImpl(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            this.ThrowIfDisposed();

            // Only requests for this register still marked as not processed are loaded.
            var unprocessedRegistrationPointers = await this.GetStorageUnprocessedRequestPointerAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            // Ordered by creation time so stored requests are resent in the order they were
            // created.
            var sortedUnprocessedRegistrationRecords = unprocessedRegistrationPointers
                .OrderBy(i => i.Request.Context.CreateDate)
                .Select(i => this.CreateRegisterToken(i))
                .ToReadOnlyCollection();

            // Checked after the storage read but before touching the queue, so a canceled load
            // adds nothing.
            cancellationToken.ThrowIfCancellationRequested();

            // All items are added under the queue's lock so the processor never sees a partly
            // loaded batch. The enqueue result is ignored; whether duplicates are skipped depends
            // on the queue.
            lock (this.queue.SyncRoot)
            {
                foreach (var item in sortedUnprocessedRegistrationRecords)
                {
                    this.queue.Enqueue(item);
                }
            }
        }

        /// <summary>
        /// Asynchrónne získa cursor obsahujúci ukazovatele nespracovaných požiadaviek.
        /// </summary>
        /// <param name="cashRegisterCode">Jedinečný identifikátor pokladnice.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="cashRegisterCode"/> bol nulový.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba dotazu do úložiska dokladov.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<IReadOnlyList<IRegistrationRecordExchangePointer>> GetStorageUnprocessedRequestPointerAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            // Pagination.All loads every unprocessed request at once.
            var filter = new RegistrationQuery(new RegistrationFilter()
            {
                ProcessStatus = RegistrationRecordProcessStatus.NotProcessed,
                CashRegisterCode = cashRegisterCode,
            }, Pagination.All);

            var cursor = await this.Repository.GetRegistrationExchangeCursorAsync(filter, cancellationToken).ConfigureAwait(false);
            return IEnumerableExtensions.ToReadOnlyCollection<IRegistrationRecordExchangePointer>(cursor);
        }

        /// <summary>
        /// Vytvorí novú inštanciu príznaku registrácie.
        /// </summary>
        /// <param name="registrationRecordExchangePointer">Ukazovateľ na položku vo fronte spracovania.</param>
        private RegisterToken CreateRegisterToken(IRegistrationRecordExchangePointer registrationRecordExchangePointer)
        {
            // Stored requests go through the general RegisterAsync and CreateRetryRequestAsync,
            // which dispatch on the request type.
            return new RegisterToken(registrationRecordExchangePointer, this.RegisterAsync, this.CreateRetryRequestAsync);
        }

        /// <summary>
        /// Asynchrónne registruje požiadavku registrácie.
        /// </summary>
        /// <param name="request">Informácie registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<RegistrationResult> RegisterAsync(RegistrationRequest request, CancellationToken cancellationToken)
        {
            // Only receipt and location requests can be queued; any other type throws.
            return request switch
            {
                ReceiptRegistrationRequest i => await this.RegisterReceiptAsync(i, cancellationToken).ConfigureAwait(false),
                LocationRegistrationRequest i => await this.RegisterLocationAsync(i, cancellationToken).ConfigureAwait(false),
                _ => throw new NotImplementedException("Invalid registration request."),
            };
        }

        /// <summary>
        /// Asynchrónne vytvorí požiadavku obnovy, ktorá vychádza z určenej požiadavky registrácie.
        /// </summary>
        /// <param name="request">Ukazovateľ na registračnú požiadavku.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<RegistrationRequest> CreateRetryRequestAsync(RegistrationRequest request, CancellationToken cancellationToken)
        {
            return request switch
            {
                ReceiptRegistrationRequest i => await this.CreateRetryRequestAsync(i, cancellationToken).ConfigureAwait(false),
                LocationRegistrationRequest i => await this.CreateRetryRequestAsync(i, cancellationToken).ConfigureAwait(false),
                _ => throw new NotImplementedException("Invalid registration request."),
            };
        }

        /// <summary>
        /// Vytvorí novú inštanciu príznaku registrácie.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu.</param>
        private RegisterToken<ReceiptRegistrationRequest, ReceiptRegistrationResult> CreateRegisterToken(ReceiptRegistrationRequest request)
        {
            // Tokens created right after a failed send call the typed methods directly.
            return new RegisterToken<ReceiptRegistrationRequest, ReceiptRegistrationResult>(request, this.RegisterReceiptAsync, this.CreateRetryRequestAsync);
        }

        /// <summary>
        /// Vytvorí požiadavku obnovy určenej požiadavky registrácie a inicializuje registráciu požiadavky.
        /// </summary>
        /// <param name="now">Aktuálny čas.</param>
        /// <param name="request">Registračná požiadavka.</param>
        private void CreateAndProcessRetryRequest(DateTimeOffset now, ReceiptRegistrationRequest request)
        {
            // The time passed in is the time the failure was observed.
            var retryRequest = CreateRetryRequest(this.swId, now, request);
            var registerToken = CreateRegisterToken(retryRequest);
            this.Enqueue(registerToken);
        }

        /// <summary>
        /// Vytvorí novú inštanciu príznaku registrácie.
        /// </summary>
        /// <param name="request">Požiadavka registrácie lokácie.</param>
        private RegisterToken<LocationRegistrationRequest, LocationRegistrationResult> CreateRegisterToken(LocationRegistrationRequest request)
        {
            return new RegisterToken<LocationRegistrationRequest, LocationRegistrationResult>(request, this.RegisterLocationAsync, this.CreateRetryRequestAsync);
        }

        /// <summary>
        /// Vytvorí požiadavku obnovy určenej požiadavky registrácie a inicializuje registráciu požiadavky.
        /// </summary>
        /// <param name="now">Aktuálny čas.</param>
        /// <param name="request">Registračná požiadavka.</param>
        private void CreateAndProcessRetryRequest(DateTimeOffset now, LocationRegistrationRequest request)
        {
            var retryRequest = CreateRetryRequest(this.swId, now, request);
            var registerToken = CreateRegisterToken(retryRequest);
            this.Enqueue(registerToken);
        }

        /// <summary>
        /// Asynchrónne registruje hotovostný doklad.
        /// </summary>
        /// <param name="request">Požiadavka registrácie dokladu.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba pri registrácii dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<ReceiptRegistrationResult> RegisterReceiptAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
        {
            // Used by queued tokens: unlike the public overload, no receipt number is taken,
            // nothing is printed and timeouts are not caught, so a failed send propagates to the
            // queue processor.
            if (request is null) throw new ArgumentNullException(nameof(request));

            this.ThrowIfDisposed();
            this.ThrowOnLastRegistrationRequestFailure();

            var cashRegisterCode = request.Data.CashRegisterCode;
            var subject = await this.SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            var garleLiaRequest = this.GarleLiaClient.CreateRequest(request, subject.Certificate.X509Certificate2);
            var requestContent = garleLiaRequest.ReadContentAsString();
            var requestRecord = new ReceiptRegistrationRequestRecord(request, requestContent);

            // The retry request is stored before it is sent, so each attempt has its own record.
            await this.Repository.InsertAsync(requestRecord, cancellationToken).ConfigureAwait(false);

            var garleLiaResponse = await garleLiaRequest.GetResponseAsync(cancellationToken).ConfigureAwait(false);
            var responseRecord = CreateReceiptRegistrationResponseRecord(await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false), request.Header.UUID, garleLiaResponse);
            await this.Repository.InsertAsync(responseRecord, cancellationToken).ConfigureAwait(false);

            if (!garleLiaResponse.IsSuccessful)
            {
                this.OnGarleLiaRegistrationError(request, garleLiaResponse.Error);
            }

            // Throws after the response record is stored and the lock is set, so the queue sees
            // the rejection as a failure.
            garleLiaResponse.EnsureIsSuccessful();

            return garleLiaResponse.Result;
        }

        /// <summary>
        /// Vytvorí inštanciu záznamu dátovej správy evidencie o prijatí správy o evidencii tržby na portáli finančnej správy.
        /// </summary>
        /// <param name="now">Čas prijatia.</param>
        /// <param name="requestUuid">Požiadavka.</param>
        /// <param name="garleLiaResponse">Odpoveď.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="garleLiaResponse"/> bol nulový.</exception>
        private static ReceiptRegistrationResponseRecord CreateReceiptRegistrationResponseRecord(DateTimeOffset now, Guid requestUuid, IEKasaClientResponse<ReceiptRegistrationResult> garleLiaResponse)
        {
            if (garleLiaResponse is null)
                throw new ArgumentNullException(nameof(garleLiaResponse));

            var responseContent = garleLiaResponse.ReadContentAsString();
            // A rejected response has no result, so the record is built from the request UUID and
            // the service error instead.
            var responseRecord = garleLiaResponse.IsSuccessful
                ? ReceiptRegistrationResponseRecord.Create(now, garleLiaResponse.Result, responseContent)
                : new ReceiptRegistrationResponseRecord(now, new RegistrationResponseRequest(requestUuid), new ReceiptRegistrationResponse(garleLiaResponse.Error.GarleLiaError), responseContent);

            return responseRecord;
        }

        /// <summary>
        /// Vytvorí inštanciu záznamu dátovej správy evidencie o prijatí správy o evidencii polohy na portáli finančnej správy.
        /// </summary>
        /// <param name="now">Čas prijatia.</param>
        /// <param name="requestUuid">Požiadavka.</param>
        /// <param name="garleLiaResponse">Odpoveď.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="garleLiaResponse"/> bol nulový.</exception>
        private static LocationRegistrationResponseRecord CreateLocationRegistrationResponseRecord(DateTimeOffset now, Guid requestUuid, IEKasaClientResponse<LocationRegistrationResult> garleLiaResponse)
        {
            if (garleLiaResponse is null)
                throw new ArgumentNullException(nameof(garleLiaResponse));

            var responseContent = garleLiaResponse.ReadContentAsString();
            // Same shape as the receipt record: a rejection is stored with the request UUID and
            // the error.
            var responseRecord = garleLiaResponse.IsSuccessful
                ? LocationRegistrationResponseRecord.Create(now, garleLiaResponse.Result, responseContent)
                : new LocationRegistrationResponseRecord(now, new RegistrationResponseRequest(requestUuid), new LocationRegistrationResponse(garleLiaResponse.Error.GarleLiaError), responseContent);

            return responseRecord;
        }

        /// <summary>
        /// Asynchrónne registruje polohu tržby.
        /// </summary>
        /// <param name="request">Požiadavka registrácie polohy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        /// <exception cref="ObjectDisposedException">Objekt nebol inicializovaný, alebo bol použitý po uvoľnení.</exception>
        /// <exception cref="GarleLiaException">Vyskytla sa chyba pri vykonávaní akcie.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task<LocationRegistrationResult> RegisterLocationAsync(LocationRegistrationRequest request, CancellationToken cancellationToken)
        {
            // Queue counterpart of the public location method: failures propagate instead of being
            // turned into an offline result.
            if (request is null) throw new ArgumentNullException(nameof(request));

            this.ThrowIfDisposed();
            this.ThrowOnLastRegistrationRequestFailure();

            var cashRegisterCode = request.Data.CashRegisterCode;
            var subject = await this.SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            var garleLiaRequest = this.GarleLiaClient.CreateRequest(request, subject.Certificate.X509Certificate2);
            var requestContent = garleLiaRequest.ReadContentAsString();
            var requestRecord = new LocationRegistrationRequestRecord(request, requestContent);

            // Each retry attempt stores its own request record before sending.
            await this.Repository.InsertAsync(requestRecord, cancellationToken).ConfigureAwait(false);

            var garleLiaResponse = await garleLiaRequest.GetResponseAsync(cancellationToken).ConfigureAwait(false);
            var responseRecord = CreateLocationRegistrationResponseRecord(await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false), request.Header.UUID, garleLiaResponse);

            await this.Repository.InsertAsync(responseRecord, cancellationToken).ConfigureAwait(false);

            if (!garleLiaResponse.IsSuccessful)
            {
                this.OnGarleLiaRegistrationError(request, garleLiaResponse.Error);
            }

            // Throws on a rejection after the response and the lock are recorded.
            garleLiaResponse.EnsureIsSuccessful();

            return garleLiaResponse.Result;
        }

        /// <summary>
        /// Asynchrónne vytvorí požiadavku obnovy, ktorá vychádza z určenej požiadavky registrácie.
        /// </summary>
        /// <param name="request">Informácie registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        private async Task<ReceiptRegistrationRequest> CreateRetryRequestAsync(ReceiptRegistrationRequest request, CancellationToken cancellationToken)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            return CreateRetryRequest(this.swId, now, request);
        }

        /// <summary>
        /// Vytvorí požiadavku obnovy, ktorá vychádza z určenej požiadavky registrácie.
        /// </summary>
        /// <param name="swId">Identifikátor softvéru.</param>
        /// <param name="now">Aktuálny čas.</param>
        /// <param name="request">Pôvodná požiadavka registrácie.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        private static ReceiptRegistrationRequest CreateRetryRequest(SWID swId, DateTimeOffset now, ReceiptRegistrationRequest request)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // Each retry gets a fresh UUID, so a resent request is distinct from the failed one
            // and from earlier retries.
            var retryUuid = Guid.NewGuid();
            return request.CreateRetryRequest(swId, now, retryUuid);
        }

        /// <summary>
        /// Vytvorí požiadavku obnovy, ktorá vychádza z určenej požiadavky registrácie.
        /// </summary>
        /// <param name="request">Informácie registrácie.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="request"/> bol nulový.</exception>
        private async Task<LocationRegistrationRequest> CreateRetryRequestAsync(LocationRegistrationRequest request, CancellationToken cancellationToken)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            return CreateRetryRequest(this.swId, now, request);
        }

        /// <summary>
        /// Vytvorí požiadavku obnovy, ktorá vychádza z určenej požiadavky registrácie.
        /// </summary>
        /// <param name="swId">Identifikátor softvéru.</param>
        /// <param name="now">Aktuálny čas.</param>
        /// <param name="request">Pôvodná požiadavka registrácie.</param>
        /// <exception cref="ArgumentNullException">Parameter <paramref name="swId"/> alebo <paramref name="request"/> bol nulový.</exception>
        private static LocationRegistrationRequest CreateRetryRequest(SWID swId, DateTimeOffset now, LocationRegistrationRequest request)
        {
            if (swId is null)
                throw new ArgumentNullException(nameof(swId));

            if (request is null)
                throw new ArgumentNullException(nameof(request));

            var retryUuid = Guid.NewGuid();
            return request.CreateRetryRequest(swId, now, retryUuid);
        }

        /// <summary>
        /// Spracuje zlyhanie registračnej požiadavky.
        /// </summary>
        private void ThrowOnLastRegistrationRequestFailure()
        {
            // Copied to a local so the null check and the throw see the same instance even if
            // another thread records a new failure in between.
            var lastFailedRegistrationResultContext = this.lastFailedRegistrationResultContext;
            if (lastFailedRegistrationResultContext is not null)
                throw new ClientLockedException(lastFailedRegistrationResultContext);
        }

        /// <summary>
        /// Spracuje zlyhanie registračnej požiadavky.
        /// </summary>
        /// <param name="request">Infomrácie poslednej registrácie.</param>
        /// <param name="error">Error.</param>
        private void OnGarleLiaRegistrationError(RegistrationRequest request, GarleLiaRegistrationException error)
        {
            if (request is null) throw new ArgumentNullException(nameof(request));
            if (error is null) throw new ArgumentNullException(nameof(error));

            var failedRegistrationResultContext = new FailedRegisterResultContext(new FailedRegisterResultContextRequest(request), error.GarleLiaError);
            // Stored and not thrown here; the exception surfaces through
            // ThrowOnLastRegistrationRequestFailure on the next registration or queue step. A
            // later rejection replaces the earlier context.
            this.lastFailedRegistrationResultContext = failedRegistrationResultContext; // throw occurs on new record process attempt
        }

        /// <summary>
        /// Asynchrónne spracuje chybu tlačiarne.
        /// </summary>
        /// <param name="printer">Informácie o tlačiarni.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <exception cref="PrinterException">Vyskytla sa chyba pri tlači dokladu.</exception>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task ThrowOnPrinterError(IPrinter printer, CancellationToken cancellationToken)
        {
            if (printer is null)
                throw new ArgumentNullException(nameof(printer));

            // When storage does not require a ready printer, the status is never queried and
            // printing is attempted regardless.
            if (!this.Repository.IsPrinterReadynessRequired)
                return;

            var printerStatus = await printer.GetStatusAsync(cancellationToken).ConfigureAwait(false);
            // Any status other than Ok blocks the operation before printing starts.
            if (printerStatus != PrinterStatus.Ok)
            {
                throw new PrinterException("Tlačiareň nie je pripravená. Prosím skontrolujte, či je tlačiareň pripojená k dátovému úložisku a zapnutá.");
            }
        }

        /// <summary>
        /// Asynchrónne čaká do kedy neprejde minimálny limit komunikácie.
        /// Zdroj: § 2 písm. v) zákona č. 289/2008 Z.z.
        /// </summary>
        /// <param name="elapsed">Čas, ktorý uplynul od začiatku komunikácie na portál Finančnej správy.</param>
        /// <param name="cancellationToken">Token na sledovanie požiadaviek zrušenia.</param>
        /// <returns>Predstavuje akciu vykonávajúcu asynchrónnu operáciu.</returns>
        private async Task WaitMinRequestTimeoutAsync(TimeSpan elapsed, CancellationToken cancellationToken)
        {
            // Minimum time a failed online attempt must take before the offline result is
            // returned. Example: a request that fails after 600 ms waits 1400 ms more; one that
            // fails after 2500 ms does not wait.
            var minRequestTimeout = TimeSpan.FromMilliseconds(2000);
            var remaining = (minRequestTimeout - elapsed);
            // Zero or negative remaining time means the limit already passed and no delay is made.
            if (remaining.TotalMilliseconds > 0)
            {
                this.Logger.LogInformation($"Waiting resulting {{timeoutMs}}ms of {{ms}}ms to comply with the law § 2 písm. v) zákona č. 289/2008 Z.z..", Math.Truncate(remaining.TotalMilliseconds), 2000);
                // Cancellation during the wait throws OperationCanceledException after the request
                // was already stored but before the retry is queued.
                await Task.Delay(remaining, cancellationToken).ConfigureAwait(false);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Inicializuje funkcionalitu spúšťajúcu spracovanie fronty registrácií.
        /// </summary>
        /// <param name="sender">Zdroj udalosti.</param>
        /// <param name="e">Event data.</param>
        private void QueueProcessor_CurrentItemChanged(object sender, QueueProcessCurrentItemChange e)
        {
            // Handlers move with the current item so only the item being processed reports errors
            // here, and a finished item does not keep the client referenced.
            if (e.OldItem is not null)
            {
                e.OldItem.Error -= this.NewItem_Error;
            }

            if (e.NewItem is not null)
            {
                e.NewItem.Error += this.NewItem_Error;
            }
        }

        /// <summary>
        /// Spracuje chybu registrácie z príznaku.
        /// </summary>
        /// <param name="sender">Zdroj udalosti.</param>
        /// <param name="e">Event data.</param>
        private void NewItem_Error(object sender, ErrorEventArgs e)
        {
            var registrationReceipt = (IRegisterToken)sender;
            // Only service rejections lock the client; timeouts, network errors and other
            // exceptions from a token are ignored here.
            var registrationError = e.GetException() as GarleLiaRegistrationException;
            if (registrationError is not null)
            {
                this.OnGarleLiaRegistrationError(registrationReceipt.Request, registrationError);
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Uvoľní prostriedky použité touto inštanciou.
        /// </summary>
        /// <param name="disposing">Určuje, či sa prostriedky majú uvoľniť aj z riadeného kódu.</param>
        private void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Unsubscribed first so disposing the processor cannot call back into a client
                    // that is half disposed.
                    this.QueueProcessor.CurrentItemChanged -= this.QueueProcessor_CurrentItemChanged;
                    this.QueueProcessor.Dispose();

                    // Tokens are disposed under the queue lock so nothing is enqueued while they
                    // are being disposed. They are not removed from the queue.
                    lock (this.queue.SyncRoot)
                    {
                        foreach (var registerToken in this.queue)
                        {
                            registerToken.Dispose();
                        }
                    }

                    this.subjectProvider.Dispose();
                }

                // Set even when disposing is false, so later calls throw ObjectDisposedException.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Vykoná vlastnú definíciu úloh súvisiacich s uvoľnením, uvoľnením alebo resetovaním neriadených prostriedkov.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(disposing: true);
        }

        /// <summary>
        /// Vyhodí <see cref="ObjectDisposedException"/>, ak je objekt zrušený.<seealso cref="ObjectDisposedException"/>
        /// </summary>
        /// <exception cref="ObjectDisposedException">Objekt je na všetky účely uvoľnený.</exception>
        private void ThrowIfDisposed()
        {
            if (this.disposedValue)
                throw new ObjectDisposedException(this.GetType().FullName);
        }

        #endregion
    }
}
