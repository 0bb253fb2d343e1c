/*
 * Keeps every record in one in-process list and serves the repository, certificate, identity,
 * connection and printer-status interfaces from it through LINQ queries. Each read and write locks
 * that list, so the Task.Run wrappers and direct callers never see a half-finished Add. Writes
 * pass through Add, which rejects a cash-register record whose DIC differs from the store's DIC.
 * The store's DIC comes from the newest identity and certificate records and is cached once found.
 * Registration exchanges are not stored as such. Each query rebuilds them by pairing the latest
 * send of every request with its response by request UUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.ValidationRules;
using WellaLio;
using Utilities;
using VatRates;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Exceptions;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace GarleLia.Results
{
    /// <summary>
    /// Provides a memory-based record repository.
    /// </summary>
    internal sealed class InMemoryRecordStorage : IRecordRepository, IIdentityRecordStore, ICertificateStore,
        IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
    {
        /// <summary>
        /// Built once in the constructor and shared by GetProductIdAsync and BuildStorageInfo, so
        /// both report the same name and version.
        /// </summary>
        private readonly ProductId product;
        /// <summary>
        /// Holds every record kind together, in insertion order, and is also the lock object for
        /// all access. Unsorted FirstOrDefault lookups, such as matching a response by request
        /// UUID, therefore return the earliest inserted match.
        /// </summary>
        private readonly IList<Record> records;
        /// <summary>
        /// Cache behind the DIC property. The property recomputes on every read while this stays
        /// null, so an empty store keeps looking until an identity or certificate exists. After
        /// that the value stays fixed for the life of the instance.
        /// </summary>
        private DistinguishedNameParts? _dic;
        /// <summary>
        /// Raised by StoreIdentity after the record has been added.
        /// </summary>
        private EventHandler<IdentityRecord>? identityChanged;
        private EventHandler<CertificateRecord>? certificateChanged;
        /// <summary>
        /// Raised only by StoreReceiptRequest. Location requests are stored without raising it.
        /// </summary>
        private EventHandler<RegistrationRequestRecord>? registrationRequestRecordAdded;
        /// <summary>
        /// Stub monitor that always reports Connected.
        /// </summary>
        private readonly IConnectionMonitor connection;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="InMemoryRecordStorage" /> class.
        /// </summary>
        public InMemoryRecordStorage() {
            // Starts empty and nothing is loaded, so the contents exist only for the life of this
            // instance.
            this.records = new List<Record>();

            // Version(1, 0).ToString() yields "1.0", so the reported version is fixed whatever the
            // assembly version is.
            this.product = new ProductId(AssemblyInfoProvider.Instance.GetProductName(), new Version(1, 0).ToString());
            this.connection = new StubConnection();
        }
        /// <inheritdoc />
        public StorageModel StorageModel => StorageModel.InMemory;

        /// <summary>
        /// Gets the <see cref="DistinguishedNameParts"/>.
        /// </summary>
        private DistinguishedNameParts DIC => this._dic ?? (this._dic = this.GetDICFromRecords());
        
        /// <inheritdoc />
        public event EventHandler<IdentityRecord> IdentityChanged
        {
            // The accessors only combine delegates into the private field; StoreIdentity invokes
            // it.
            add => this.identityChanged += value;
            remove => this.identityChanged -= value;
        }

        /// <inheritdoc />
        event EventHandler<CertificateRecord> ICertificateStore.CertificateChanged
        {
            // Declared explicitly on ICertificateStore, so subscribers must hold the store through
            // that interface.
            add => this.certificateChanged += value;
            remove => this.certificateChanged -= value;
        }

        /// <inheritdoc />
        public event EventHandler<RegistrationRequestRecord> RegistrationRequestChanged
        {
            // This public event is backed by the field that only receipt requests raise.
            add => this.registrationRequestRecordAdded += value;
            remove => this.registrationRequestRecordAdded -= value;
        }

        /// <inheritdoc />
        public bool IsVirtual => true;
        
        /// <inheritdoc />
        public IConnectionMonitor Connection => this.connection;

        /// <inheritdoc />
        public bool IsPrinterReadinessRequired => false;
        
        /// <inheritdoc />
        public Task<ProductId> GetProductIdAsync(CancellationToken cancellationToken)
            => Task.FromResult(this.product);

        /// <summary>
        /// Builds a new object on each call, so the hardware id is read again every time. The
        /// identifier string, the capacity bounds and the final flag are constants.
        /// </summary>
        private StorageInfo BuildStorageInfo()
            => new StorageInfo(new StorageProductInfo("ba9472a2-d119-4636-96a5-632ab14f2b9e", this.product.Name,
                    this.product.Version, AssemblyInfoProvider.Instance.GetHardwareId()),
                new StorageCapacity(0L, long.MaxValue), false);

        #region ICertificateStore

        /// <inheritdoc />
        public IReadOnlyList<CertificateRecord> QueryCertificates(CertificateRecordFilter filter)
        {
            // Checked before taking the lock, so a null filter fails without touching the list.
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            lock (this.records)
            {
                // OfType selects the certificate records from the shared list and skips every
                // other kind.
                var certificateRecords = this.records.OfType<CertificateRecord>();
                var result = filter.Filter(certificateRecords);
                // Results come newest first by CreateDate.
                return result.OrderByDescending(x => x.CreateDate).ToReadOnlyCollection();
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<CertificateRecord> ListLatestCertificates()
        {
            lock (this.records)
            {
                var certificateRecords = this.records.OfType<CertificateRecord>();
                // A default filter is used, so only what the filter rejects by default is left out
                // before grouping.
                var filter = new CertificateRecordFilter();
                // Groups by cash register code with the ORPCode comparer and keeps the newest
                // record per register. For example, certificates for register A dated 1 and 3 of a
                // month plus one for B yield A's later one and B's. OrderBy is stable, so on equal
                // dates Last picks the one inserted later.
                var result = filter
                    .Filter(certificateRecords)
                    .GroupBy(x => x.GetCashRegisterCode(), ORPCode.EqualityComparer.Instance)
                    .Select(x => x.OrderBy(y => y.CreateDate).Last());
                return result.ToReadOnlyCollection();
            }
        }

        /// <inheritdoc />
        public CertificateRecord? FindLatestCertificate(ORPCode cashRegisterCode)
        {
            lock (this.records)
            {
                // Returns the newest certificate for the register by CreateDate, or null when that
                // register has none.
                return this.records
                    .OfType<CertificateRecord>()
                    .Where(x => ORPCode.Equals(x.Certificate.CashRegisterCode, cashRegisterCode))
                    .OrderByDescending(x => x.CreateDate)
                    .FirstOrDefault();
            }
        }

        #endregion

        #region IIdentityRecordStore

        /// <inheritdoc />
        public IReadOnlyList<IdentityRecord> QueryIdentities(IdentityRecordFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Same pattern as QueryCertificates, applied to identity records.
            lock (this.records)
            {
                var identityRecords = this.records.OfType<IdentityRecord>();
                var result = filter.Filter(identityRecords);
                return result.OrderByDescending(x => x.CreateDate).ToReadOnlyCollection();
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<IdentityRecord> ListLatestIdentities()
        {
            lock (this.records)
            {
                var identityRecords = this.records.OfType<IdentityRecord>();
                var filter = new IdentityRecordFilter();
                // Keeps one identity per cash register code, the newest by CreateDate, in the same
                // way as ListLatestCertificates.
                var result = filter
                    .Filter(identityRecords)
                    .GroupBy(x => x.GetCashRegisterCode(), ORPCode.EqualityComparer.Instance)
                    .Select(x => x.OrderBy(y => y.CreateDate).Last());
                return result.ToReadOnlyCollection();
            }
        }

        /// <inheritdoc />
        public ReceiptId FindReceiptId(ORPCode cashRegisterCode)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            lock (this.records)
            {
                // Matches receipt requests with the ORPCode == operator and takes the newest by
                // CreateDate.
                var registrationRequestRecord = this.records
                    .OfType<ReceiptRegistrationRequestRecord>()
                    .Where(x => x.Request.Data.CashRegisterCode == cashRegisterCode)
                    .OrderByDescending(x => x.CreateDate)
                    .FirstOrDefault();
                // With no matching request this yields null rather than throwing.
                return registrationRequestRecord?.Request.Data.ToReceiptId();
            }
        }

        /// <inheritdoc />
        public LocationRegistrationRecordExchange FindLocationExchange(
            LocationRegistrationFilter filter)
        {
            if (filter == null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // A code is required here, although ListLocationExchanges uses a filter without one.
            // The exception carries no message.
            if (filter.CashRegisterCode == null)
            {
                throw new InvalidOperationException();
            }

            // Pairs a request with the first response whose Request.UUID equals the request header
            // UUID. The response is null when none has arrived.
            LocationRegistrationRecordExchange Convert(LocationRegistrationRequestRecord x) =>
                new LocationRegistrationRecordExchange(x, this.GetLocationRegistrationResponseRecord(x.Request.Header.UUID));

            lock (this.records)
            {
                // Grouping keeps only the newest request per cash register code before the filter
                // runs. An older request that would match the filter is therefore never returned
                // if a newer one for the same register does not match.
                var locationRecords = this.records
                    .OfType<LocationRegistrationRequestRecord>()
                    .GroupBy(x => x.Request.Data.CashRegisterCode)
                    .Select(x => x.OrderByDescending(y => y.CreateDate).First())
                    .Select(Convert);

                var result = locationRecords.Where(x => filter.Matches(x.ToRegistrationExchange()));

                // Returns null when no newest-per-register exchange matches.
                return result.FirstOrDefault();
            }
        }

        /// <summary>
        /// Takes the lock again, which is fine when called from inside FindLocationExchange's lock,
        /// because C# lock is re-entrant on the same thread.
        /// </summary>
        private LocationRegistrationResponseRecord? GetLocationRegistrationResponseRecord(Guid requestUUID)
        {
            lock (this.records)
            {
                return this.records
                    .OfType<LocationRegistrationResponseRecord>()
                    .FirstOrDefault(x => x.Request.UUID == requestUUID);
            }
        }

        /// <summary>
        /// Looks at responses of any registration kind and returns the first inserted one whose
        /// Request.UUID matches.
        /// </summary>
        private RegistrationResponseRecord? GetRegistrationResponseRecord(Guid requestUUID)
        {
            lock (this.records)
            {
                return this.records
                    .OfType<RegistrationResponseRecord>()
                    .FirstOrDefault(x => x.Request.UUID == requestUUID);
            }
        }

        /// <inheritdoc />
        public QueryResult<ReceiptRegistrationRecordExchange> QueryReceiptExchanges(
            RegistrationQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            lock (this.records)
            {
                // Location exchanges are removed before the query is applied, so paging, Count and
                // TotalCount cover receipt exchanges only.
                var result = RegistrationQueryExtensions.ApplyQuery(query,
                    GetRegistrationRecordExchanges(this.records).Where(x => x is ReceiptRegistrationRecordExchange));
                // ApplyQuery yields the base exchange type. OfType narrows the list to the receipt
                // type, and the counts come straight from the query result.
                return new QueryResult<ReceiptRegistrationRecordExchange>(
                    result.OfType<ReceiptRegistrationRecordExchange>().ToReadOnlyCollection(),
                    result.Count, result.TotalCount);
            }
        }

        /// <summary>
        /// Same lookup as above, limited to receipt responses.
        /// </summary>
        private ReceiptRegistrationResponseRecord? GetReceiptRegistrationResponseRecord(Guid requestUUID)
        {
            lock (this.records)
            {
                return this.records
                    .OfType<ReceiptRegistrationResponseRecord>()
                    .FirstOrDefault(x => x.Request.UUID == requestUUID);
            }
        }

        /// <inheritdoc />
        public IReadOnlyList<LocationRegistrationRecordExchange> ListLocationExchanges()
        {
            lock (this.records)
            {
                // Identical pairing to FindLocationExchange, declared inside the lock.
                LocationRegistrationRecordExchange Convert(LocationRegistrationRequestRecord x) =>
                    new LocationRegistrationRecordExchange(x, this.GetLocationRegistrationResponseRecord(x.Request.Header.UUID));

                var locationRecords = this.records
                    .OfType<LocationRegistrationRequestRecord>()
                    .GroupBy(x => x.Request.Data.CashRegisterCode)
                    .Select(x => x.OrderByDescending(y => y.CreateDate).First())
                    .Select(Convert);

                // A default filter without a cash register code, so every newest-per-register
                // exchange the default filter accepts is returned.
                var filter = new LocationRegistrationFilter();

                return locationRecords.Where(x => filter.Matches(x.ToRegistrationExchange())).ToReadOnlyCollection();
            }
        }
        #endregion

        /// <inheritdoc />
        public IdentityRecord FindLatestIdentity(ORPCode cashRegisterCode)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            lock (this.records)
            {
                // Matches on the identity's organization unit code, not on a top-level field, and
                // returns the newest by CreateDate or null.
                return this.records
                    .OfType<IdentityRecord>()
                    .Where(x => ORPCode.Equals(x.Identity.OrganizationUnit.CashRegisterCode, cashRegisterCode))
                    .OrderByDescending(x => x.CreateDate)
                    .FirstOrDefault();
            }
        }

        /// <inheritdoc />
        public CertificateRecord FindNewestCertificate()
        {
            lock (this.records)
            {
                // Newest certificate across all registers. GetDICFromRecords uses it to derive the
                // store's DIC.
                return this.records
                    .OfType<CertificateRecord>()
                    .OrderByDescending(x => x.CreateDate)
                    .FirstOrDefault();
            }
        }

        /// <inheritdoc />
        public IdentityRecord FindNewestIdentity()
        {
            lock (this.records)
            {
                // Newest identity across all registers, also used by GetDICFromRecords.
                return this.records
                    .OfType<IdentityRecord>()
                    .OrderByDescending(x => x.CreateDate)
                    .FirstOrDefault();
            }
        }

        #region Registration exchanges
        
        /// <inheritdoc />
        public ReceiptRegistrationRecordExchange FindReceiptExchange(ReceiptId receiptId)
        {
            if (receiptId == null)
            {
                throw new ArgumentNullException(nameof(receiptId));
            }

            // Narrows the query to one register, a one-number receipt range and the calendar month
            // given by the receipt id's year and month.
            var query = new RegistrationQuery(new RegistrationFilter
            {
                CashRegisterCode = receiptId.CashRegisterCode,
                ReceiptNumber = ReceiptNumberRange.Create(receiptId.Number),
                Date = DateTimeOffsetRange.CreateMonthRange(receiptId.Year, receiptId.Month),
            });

            // The single match is cast to the receipt type. SingleOrDefault gives null when
            // nothing matches and throws InvalidOperationException when more than one exchange
            // matches.
            return (ReceiptRegistrationRecordExchange)this.QueryRegistrations(query)?.SingleOrDefault();
        }
        
        /// <inheritdoc />
        public IReadOnlyList<RegistrationRecordExchange> ListRegistrationExchanges()
        {
            lock (this.records)
            {
                // Keeps only exchanges that have a response and whose response is not successful.
                // It then takes the one with the newest response per cash register code and sorts
                // those newest first. For example, failures on register A at 10:00 and 11:00 and
                // on B at 10:30 give A's 11:00 exchange, then B's.
                return GetRegistrationRecordExchanges(this.records)
                    .Where(x => x.ResponseRecord != null && !x.ResponseRecord.Response.IsSuccessful)
                    .GroupBy(x => x.RequestRecord.Request.Data.CashRegisterCode)
                    .Select(x => x.OrderByDescending(y => y.ResponseRecord!.CreateDate).First())
                    .OrderByDescending(x => x.ResponseRecord!.CreateDate)
                    .ToReadOnlyCollection();
            }
        }

        /// <inheritdoc />
        public RegistrationRecordExchange FindLatestFailedExchange(ORPCode cashRegisterCode)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            lock (this.records)
            {
                // Same failure rule as ListRegistrationExchanges, for one register. It returns
                // null when that register has no failed response.
                return GetRegistrationRecordExchanges(this.records)
                    .Where(x => x.RequestRecord.GetCashRegisterCode() == cashRegisterCode && x.ResponseRecord != null && !x.ResponseRecord.Response.IsSuccessful)
                    .OrderByDescending(x => x.ResponseRecord!.CreateDate)
                    .FirstOrDefault();
            }
        }

        /// <inheritdoc />
        public QueryResult<RegistrationRecordExchange> QueryRegistrations(RegistrationQuery query)
        {
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            lock (this.records)
            {
                // Exchanges are rebuilt from all records on each call while the lock is held, so
                // the cost grows with the size of the list.
                var recordExchanges = GetRegistrationRecordExchanges(this.records);
                return RegistrationQueryExtensions.ApplyQuery(query, recordExchanges);
            }
        }
        
        /// <inheritdoc />
        public QueryCountResult CountRegistrations(RegistrationQuery query)
            => this.QueryRegistrations(query);

        /// <inheritdoc />
        public QueryCountResult CountReceiptRegistrations(RegistrationQuery query)
            => this.QueryReceiptExchanges(query);

        private RegistrationExchangeCursorResult GetRegistrationCursorResult(RegistrationQuery query)
        {
            // Runs the full query first, so Count and TotalCount match the pointer list built from
            // it.
            var result = 
                this.QueryRegistrations(query);
                
            return new RegistrationExchangeCursorResult(
                result
                    .Select(x => this.CreateRegistrationRecordExchangePointer(x))
                    .ToReadOnlyCollection(),
                result.Count,
                result.TotalCount);
        }

        /// <summary>
        /// Wraps the exchange so the cursor result carries pointers instead of exchanges.
        /// </summary>
        private IRegistrationRecordExchangePointer CreateRegistrationRecordExchangePointer(
            RegistrationRecordExchange recordExchange)
            => new ExchangePointer(recordExchange);

        private static IEnumerable<RegistrationRecordExchange> GetRegistrationRecordExchanges(
            IEnumerable<Record> source)
        {
            // Requests sharing an OriginUUID count as sends of one registration, and only the one
            // with the highest SendingCount is kept. If sends 1 and 2 share an OriginUUID, only
            // send 2 is paired. On equal counts the stable sort keeps the earliest inserted.
            var requestRecords = source.OfType<RegistrationRequestRecord>().GroupBy(x => x.Request.Header.OriginUUID)
                .Select(x => x.OrderByDescending(y => y.Request.Header.SendingCount).First())
                .ToReadOnlyCollection();
            // Responses are listed once and then searched linearly for each request.
            var responseRecords = source.OfType<RegistrationResponseRecord>().ToReadOnlyCollection();

            var recordExchanges = new List<RegistrationRecordExchange>();

            foreach (var requestRecord in requestRecords)
            {
                // Matches on the kept request's own header UUID, so responses to earlier sends of
                // the same origin are not paired.
                var responseRecord = responseRecords.FirstOrDefault(x => x.Request.UUID == requestRecord.Request.Header.UUID);

                // The request subtype chooses the exchange type, and the response is cast to the
                // matching response subtype; a null response stays null.
                switch (requestRecord)
                {
                    case ReceiptRegistrationRequestRecord receiptRegistrationRequestRecord:
                        recordExchanges.Add(new ReceiptRegistrationRecordExchange(receiptRegistrationRequestRecord, (ReceiptRegistrationResponseRecord?)responseRecord));
                        break;
                    case LocationRegistrationRequestRecord locationRegistrationRequestRecord:
                        recordExchanges.Add(new LocationRegistrationRecordExchange(locationRegistrationRequestRecord, (LocationRegistrationResponseRecord?)responseRecord));
                        break;
                    default:
                        // Any request subtype other than receipt or location stops the whole
                        // query.
                        throw new InvalidOperationException();
                }
            }

            // The order follows the first appearance of each OriginUUID in the list.
            return recordExchanges;
        }
        #endregion

        /// <inheritdoc />
        public void StoreCertificate(CertificateRecord record)
        {
            this.Add((Record) record);
            // Raised only after Add succeeds and outside the lock, so a DIC mismatch raises no
            // event and handlers may call back into the store.
            this.certificateChanged?.Invoke(this, record);
        }

        /// <inheritdoc />
        public void StoreIdentity(IdentityRecord record)
        {
            this.Add((Record) record);
            this.identityChanged?.Invoke(this, record);
        }

        /// <inheritdoc />
        public void StoreReceiptRequest(ReceiptRegistrationRequestRecord record)
        {
            // Checked here as well as in Add so a null record fails before the event logic.
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            this.Add((Record) record);
            // This is the only store method that raises RegistrationRequestChanged.
            this.registrationRequestRecordAdded?.Invoke(this, record);
        }

        /// <summary>
        /// True when some receipt request converts to the same receipt id.
        /// </summary>
        private bool HaveRegistrationResourcesForReceiptId(ReceiptId receiptId)
            => this.GetReceiptRegistrationRequestRecord(receiptId) != null;

        private bool HaveRegistrationResourcesForRequestUUID(Guid requestUUID)
            => this.GetRegistrationRequestRecord(requestUUID) != null;

        private bool HaveRegistrationResourcesForId(ID id)
            => this.GetRegistrationRequestRecord(id) != null;

        /// <summary>
        /// Compares with the ReceiptId == operator and returns the earliest inserted match.
        /// </summary>
        private RegistrationRequestRecord? GetReceiptRegistrationRequestRecord(ReceiptId receiptId)
        {
            lock (this.records)
            {
                return this.records
                    .Where(x => x is ReceiptRegistrationRequestRecord)
                    .Cast<ReceiptRegistrationRequestRecord>()
                    .FirstOrDefault(x => x.Request.Data.ToReceiptId() == receiptId);
            }
        }

        /// <summary>
        /// Compares the request's Id, not its header UUID.
        /// </summary>
        private RegistrationRequestRecord? GetRegistrationRequestRecord(Guid requestId)
        {
            lock (this.records)
            {
                return this.records
                    .Where(x => x is RegistrationRequestRecord)
                    .Cast<RegistrationRequestRecord>()
                    .FirstOrDefault(x => x.Request.Id == requestId);
            }
        }

        /// <summary>
        /// Looks up by the request's external id, and a null id is rejected before locking.
        /// </summary>
        private RegistrationRequestRecord? GetRegistrationRequestRecord(ID id)
        {
            if (id is null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            lock (this.records)
            {
                return this.records
                    .Where(x => x is RegistrationRequestRecord)
                    .Cast<RegistrationRequestRecord>()
                    .FirstOrDefault(x => x.Request.ExternalId == id);
            }
        }

        /// <inheritdoc />
        public void StoreReceiptResponse(ReceiptRegistrationResponseRecord record)
        {
            // Responses raise no event.
            this.Add((Record) record);
        }

        /// <inheritdoc />
        public void StoreLocationRequest(LocationRegistrationRequestRecord record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            this.Add((Record) record);
        }

        /// <inheritdoc />
        public void StoreLocationResponse(LocationRegistrationResponseRecord record)
        {
            this.Add((Record) record);
        }

        /// <inheritdoc />
        public PrintResult StorePrint(PrintRecord record)
        {
            this.Add((Record) record);
            // Nothing is printed, and every call returns a result built with null.
            return new PrintResult(null);
        }
        
        /// <inheritdoc />
        public void StoreExternalCommunication(ExternalCommunicationRecord record)
        {
            this.Add((Record) record);
        }

        /// <summary>
        /// Single write path for every record kind. It enforces the DIC rule and is the only place
        /// the list grows.
        /// </summary>
        private void Add(Record record)
        {
            if (record == null)
            {
                throw new ArgumentNullException(nameof(record));
            }

            // Read before taking the lock. On an empty cache this may compute the DIC from
            // records, and it throws if the newest identity and certificate disagree.
            var dic = this.DIC;
            // The check applies only once the store has a DIC and only to cash-register records
            // that carry their own DIC. For example, if the newest identity has DIC X, adding a
            // certificate with DIC Y throws and nothing is stored. The first identity into an
            // empty store is never checked.
            if (dic != null && record is CashRegisterRecord cashRegisterRecord)
            {
                var recordDic = cashRegisterRecord.GetDIC();
                if (recordDic != null && !DistinguishedNameParts.Equals(recordDic, dic))
                {
                    throw new DICMismatchStorageException();
                }
            }

            // The list is the lock object, so this add cannot overlap any query.
            lock (this.records)
            {
                this.records.Add(record);
            }
        }

        private DistinguishedNameParts? GetDICFromRecords()
        {
            // Both values are null on an empty store, and the method then returns null.
            var identityDic = this.FindNewestIdentity()?.GetDIC();
            var certificateDic = this.FindNewestCertificate()?.GetDIC();

            // A mismatch throws only when both records exist.
            if (identityDic != null && certificateDic != null && !DistinguishedNameParts.Equals(identityDic, certificateDic))
            {
                throw new DICMismatchStorageException(
                    "Streaming error, identity and certificate records do not match.");
            }

            // The identity's DIC is preferred, and the certificate's is the fallback.
            return identityDic ?? certificateDic;
        }

        /// <inheritdoc />
        public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream source, IProgress<IMemoryStreamingStatus> progress,
            CancellationToken cancellationToken)
        {
            // Streaming is not supported, so both upload methods throw at once instead of
            // returning a faulted task.
            throw new NotSupportedException();
        }

        /// <inheritdoc />
        public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream destination, uint bufferSize,
            IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Nothing to initialize, because the list is created in the constructor.
        /// </summary>
        Task IRecordRepository.InitializeAsync(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        Task<DistinguishedNameParts> IRecordRepository.GetDeviceInfoAsync(CancellationToken cancellationToken)
        {
            // DIC is evaluated before the task is built. A mismatch exception is therefore thrown
            // synchronously, and an empty store returns null.
            return Task.FromResult(this.DIC);
        }

        /// <summary>
        /// No cancellation token is passed, so the work always runs.
        /// </summary>
        Task<StorageInfo> IRecordRepository.GetStorageInfoAsync(CancellationToken cancellationToken)
            => Task.Run(() => this.BuildStorageInfo());

        Task<IReadOnlyList<CertificateRecord>>
            ICertificateStore.FindCertificates(CertificateRecordFilter filter,
                CancellationToken cancellationToken)
        {
            // The token only cancels the task if it fires before the delegate starts. The query
            // itself does not observe it.
            return Task.Run(() => this.QueryCertificates(filter), cancellationToken);
        }

        Task<IReadOnlyList<CertificateRecord>> ICertificateStore.GetCertificates(
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.ListLatestCertificates(), cancellationToken);
        }

        Task<CertificateRecord?> ICertificateStore.FindCertificate(ORPCode cashRegisterCode,
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.FindLatestCertificate(cashRegisterCode), cancellationToken);
        }

        Task<IReadOnlyList<IdentityRecord>> IIdentityRecordStore.FindIdentities(
            IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.QueryIdentities(filter), cancellationToken);
        }

        Task<IReadOnlyList<IdentityRecord>> IIdentityRecordStore.GetIdentities(
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.ListLatestIdentities(), cancellationToken);
        }

        Task<ReceiptId> IRecordRepository.GetReceiptIdAsync(ORPCode cashRegisterCode,
            CancellationToken cancellationToken)
        {
            // No token is passed, so cancellation has no effect on this call.
            return Task.Run(() => this.FindReceiptId(cashRegisterCode));
        }

        Task<LocationRegistrationRecordExchange>
            IRecordRepository.GetLocationRegistrationAsync(
                ORPCode orpCode, CancellationToken cancellationToken)
        {
            // A null orpCode makes FindLocationExchange throw InvalidOperationException inside the
            // task, which faults the returned task.
            var filter = new LocationRegistrationFilter
            {
                CashRegisterCode = orpCode,
            };

            return Task.Run(() => this.FindLocationExchange(filter), cancellationToken);
        }

        Task<IReadOnlyList<LocationRegistrationRecordExchange>>
            IRecordRepository.
                GetAllLocationRegistrationsAsync(CancellationToken cancellationToken)
            => Task.Run(() => this.ListLocationExchanges(), cancellationToken);

        Task<IdentityRecord> IIdentityRecordStore.FindIdentity(ORPCode cashRegisterCode,
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.FindLatestIdentity(cashRegisterCode), cancellationToken);
        }

        Task<ReceiptRegistrationRecordExchange>
            IRecordRepository.GetReceiptRegistrationAsync(
                ReceiptId receiptId, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.FindReceiptExchange(receiptId), cancellationToken);
        }

        Task<QueryCountResult> IRecordRepository.CountRegistrationsAsync(
            RegistrationQuery query, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.CountRegistrations(query), cancellationToken);
        }

        Task<IReadOnlyList<RegistrationRecordExchange>>
            IRecordRepository.GetAllRegistrationsAsync(
                CancellationToken cancellationToken)
        {
            // Passes the method group directly, with the same semantics as the lambda wrappers.
            return Task.Run(this.ListRegistrationExchanges, cancellationToken);
        }

        Task<QueryResult<RegistrationRecordExchange>>
            IRecordRepository.QueryRegistrationsAsync(
                RegistrationQuery query, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.QueryRegistrations(query), cancellationToken);
        }

        /// <inheritdoc />
        public Task<QueryResult<ReceiptRegistrationRecordExchange>>
            QueryReceiptExchangesAsync(
                RegistrationQuery query,
                CancellationToken cancellationToken)
        {
            return Task.Run(() => this.QueryReceiptExchanges(query), cancellationToken);
        }

        Task<PrintResult> IRecordRepository.PrintAsync(PrintRecord record, CancellationToken cancellationToken)
        {
            // Runs StorePrint, so the task result is always a PrintResult built with null.
            return Task.Run(() => this.StorePrint(record), cancellationToken);
        }

        Task IRecordRepository.SendExternalCommunicationAsync(ExternalCommunicationRecord record,
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.StoreExternalCommunication(record), cancellationToken);
        }

        Task IRecordRepository.SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord record,
            CancellationToken cancellationToken)
        {
            // Stores the response without raising any event.
            return Task.Run(() => this.StoreLocationResponse(record), cancellationToken);
        }

        Task IRecordRepository.SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord record,
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.StoreLocationRequest(record), cancellationToken);
        }

        Task IRecordRepository.SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record,
            CancellationToken cancellationToken)
        {
            // Runs StoreReceiptRequest on the thread pool, so the RegistrationRequestChanged
            // handlers run on that thread too.
            return Task.Run(() => this.StoreReceiptRequest(record), cancellationToken);
        }

        Task IRecordRepository.SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record,
            CancellationToken cancellationToken)
        {
            return Task.Run(() => this.StoreReceiptResponse(record), cancellationToken);
        }

        Task ICertificateStore.SaveCertificate(CertificateRecord record, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.StoreCertificate(record), cancellationToken);
        }

        Task IIdentityRecordStore.SaveIdentity(IdentityRecord record, CancellationToken cancellationToken)
        {
            return Task.Run(() => this.StoreIdentity(record), cancellationToken);
        }

        Task<PrinterStatus> IPrinterStatusProvider.GetPrinterStatus(DrawerPin drawerPin, CancellationToken cancellationToken)
        {
            // The drawer pin is ignored and the status is always Unknown.
            return Task.FromResult(PrinterStatus.Unknown);
        }

        Task<PrinterStatusInfo> IPrinterStatusRepository.GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
        {
            // Always reports that printer status info is not available.
            return Task.FromResult(PrinterStatusInfo.NotAvailable);
        }

        /// <inheritdoc />
        public Task<QueryCountResult> CountReceiptRegistrationsAsync(RegistrationQuery query,
            CancellationToken cancellationToken)
        {
            // Counts receipt exchanges only, since it goes through QueryReceiptExchanges.
            return Task.Run(() => this.CountReceiptRegistrations(query), cancellationToken);
        }

        /// <inheritdoc />
        public Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus>? progress,
            CancellationToken cancellationToken)
            => Task.CompletedTask;

        /// <inheritdoc />
        public Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken)
            => Task.FromResult<IIndexTableStatus>(new EmptyIndexTableStatus());

        /// <inheritdoc />
        public Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken cancellationToken)
            => Task.Run(() => this.GetRegistrationCursorResult(new RegistrationQuery
            {
                Filter = { ProcessStatus = RegistrationRecordProcessStatus.Unprocessed },
            }), cancellationToken);

        /// <inheritdoc />
        public void Dispose()
        {
            
        }

        /// <summary>
        /// Reports zero storage and index-table blocks.
        /// </summary>
        private class EmptyIndexTableStatus : IIndexTableStatus
        {
            /// <inheritdoc />
            public uint StorageBlocksCount => 0U;

            /// <inheritdoc />
            public uint IndexTableBlocksCount => 0U;
        }
        
        /// <summary>
        /// Always reports Connected with no last error, and Connect does nothing. Subscriptions to
        /// both events are stored, but this class never raises them.
        /// </summary>
        private sealed class StubConnection : IConnectionMonitor
        {
            private EventHandler<ErrorEventArgs>? error;

            private EventHandler<RecordRepositoryConnectionStateChange>? stateChanged;

            /// <inheritdoc />
            public event EventHandler<ErrorEventArgs> Error
            {
                add => this.error += value;
                remove => this.error -= value;
            }

            /// <inheritdoc />
            public event EventHandler<RecordRepositoryConnectionStateChange> StateChanged
            {
                add => this.stateChanged += value;
                remove => this.stateChanged -= value;
            }

            /// <inheritdoc />
            public RecordRepositoryConnectionState State => RecordRepositoryConnectionState.Connected;

            /// <inheritdoc />
            public Exception? LastError => null;

            /// <inheritdoc />
            public void Connect()
            {
            }

            /// <inheritdoc />
            public void Disconnect()
            {
                // Disconnecting is not supported and always throws.
                throw new NotSupportedException();
            }
        }
    }
}
