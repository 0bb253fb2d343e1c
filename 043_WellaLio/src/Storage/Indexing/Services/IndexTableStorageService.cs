/*
 * Stores and queries indexed entries over one database connection, split among five per-kind
 * services: registrations, certificates, identities, backups and unknown entries. All five share a
 * single context factory built on that connection, so their work can join the transactions this
 * class starts. Queries are forwarded to the service for that kind. Mixed batch inserts are split
 * by runtime type and run kind by kind inside one transaction. The block count and delete-all span
 * every kind, and disposal releases the factory and, when owned, the connection.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    /// <summary>
    /// Combines the per-kind entry services behind one API. It must be disposed to release the
    /// context factory and any owned connection.
    /// </summary>
    internal sealed class IndexTableStorageService : IDisposable
    {
        /// <summary>
        /// Shared by every per-kind service and by FetchAllAsync, so they all talk to the same
        /// connection.
        /// </summary>
        private readonly IDatabaseContextFactory databaseContextFactory;
        private readonly DbConnection databaseConnection;
        /// <summary>
        /// When false, the caller keeps the connection open and disposes it; Dispose then leaves it
        /// alone.
        /// </summary>
        private readonly bool ownsConnection;
        /// <summary>
        /// Guards Dispose so the factory is disposed and Disposed is raised at most once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Raised from Dispose(true) after the connection and factory have been released, so
        /// handlers must not use this instance.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// The connection is not opened here; the logger factory is only handed to the context
        /// factory, yet it is still checked for null first.
        /// </summary>
        internal IndexTableStorageService(DbConnection connection, ILoggerFactory loggerFactory, bool ownsConnection = true)
        {
            if (loggerFactory is null)
                throw new ArgumentNullException(nameof(loggerFactory));

            databaseConnection = connection ?? throw new ArgumentNullException(nameof(connection));
            // Built on the same connection passed in, so contexts and transactions created later
            // all share it.
            databaseContextFactory = new DefaultDatabaseContextFactory(connection, loggerFactory);
            this.ownsConnection = ownsConnection;

            // Every service gets the one shared factory, which lets a transaction from
            // BeginTransaction cover inserts into any kind.
            Registrations = new RegistrationEntryService(databaseContextFactory);
            Certificates = new CertificateEntryService(databaseContextFactory);
            Identities = new IdentityEntryService(databaseContextFactory);
            Backups = new BackupEntryService(databaseContextFactory);
            Unknowns = new UnknownEntryService(databaseContextFactory);
        }

        private RegistrationEntryService Registrations { get; }

        private CertificateEntryService Certificates { get; }

        private IdentityEntryService Identities { get; }

        private BackupEntryService Backups { get; }

        private UnknownEntryService Unknowns { get; }

        /// <summary>
        /// Starts a transaction on the shared connection; the caller owns it and must commit or
        /// roll back and dispose it.
        /// </summary>
        public DbTransaction BeginTransaction()
        {
            return databaseConnection.BeginTransaction();
        }

        /// <summary>
        /// A fresh context is created for this call alone and disposed only after the awaited fetch
        /// finishes, so the result is fully read before it closes.
        /// </summary>
        internal async Task<IReadOnlyCollection<Entry>> FetchAllAsync(IEnumerable<IEntryPointer> entries, CancellationToken cancellationToken)
        {
            using var db = databaseContextFactory.Create();

            return await entries.FetchEntriesAsync(db, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Pass-through, like the query methods below: each forwards its arguments unchanged to the
        /// service for the matching entry kind and returns that service's task.
        /// </summary>
        public Task<IReadOnlyList<CertificateEntry>> FindCertificatesAsync(CertificateRecordFilter query, CancellationToken cancellationToken)
        {
            return Certificates.FindCertificatesAsync(query, cancellationToken);
        }

        public Task<CertificateEntry?> FindFirstCertificateAsync(CancellationToken cancellationToken)
        {
            return Certificates.FindFirstCertificateAsync(cancellationToken);
        }

        public Task<IReadOnlyList<CertificateEntry>> FindLatestCertificatesAsync(CertificateRecordFilter filter, CancellationToken cancellationToken)
        {
            return Certificates.FindLatestCertificatesAsync(filter, cancellationToken);
        }

        public Task<IReadOnlyList<IdentityEntry>> FindIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            return Identities.FindIdentitiesAsync(filter, cancellationToken);
        }

        public Task<IdentityEntry?> FindFirstIdentityAsync(CancellationToken cancellationToken)
        {
            return Identities.FindFirstIdentityAsync(cancellationToken);
        }

        public Task<IReadOnlyList<IdentityEntry>> FindLatestIdentitiesAsync(IdentityRecordFilter filter, CancellationToken cancellationToken)
        {
            return Identities.FindLatestIdentitiesAsync(filter, cancellationToken);
        }

        public Task<IdentityEntry?> FindLatestIdentityAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Identities.FindLatestIdentityAsync(cashRegisterCode, cancellationToken);
        }

        public Task<QueryResult<RegistrationRequestEntry>> FindRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            return Registrations.FindRegistrationsAsync(query, cancellationToken);
        }

        public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            return Registrations.CountAsync(query, cancellationToken);
        }

        public Task<IReadOnlyList<RegistrationRequestUuidOriginUuidPair>> FindUnprocessedRegistrationRequestOriginUuidUuidPairsAsync(CancellationToken cancellationToken)
        {
            return Registrations.FindUnprocessedRegistrationRequestOriginUuidUuidPairsAsync(cancellationToken);
        }

        public Task<ReceiptId?> FindLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLastReceiptIdAsync(cashRegisterCode, cancellationToken);
        }

        public Task<ReceiptRegistrationRequestEntry?> FindReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken)
        {
            return Registrations.FindReceiptRegistrationAsync(receiptId, cancellationToken);
        }

        public Task<WormMemoryPointer?> FindLastBackupMemoryPointerAsync(CancellationToken cancellationToken)
        {
            return Backups.FindLastMemoryPointerAsync(cancellationToken);
        }

        /// <summary>
        /// Returns null when the service finds no address for the given cash register; the same
        /// holds for the other FindLast...AddressAsync methods.
        /// </summary>
        public Task<uint?> FindLastIdentityAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Identities.FindLastAddressAsync(cashRegisterCode, cancellationToken);
        }

        public Task<uint?> FindLastCertificateAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Certificates.FindLastAddressAsync(cashRegisterCode, cancellationToken);
        }

        public Task<uint?> FindLastLocationRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLastLocationRequestAddressAsync(cashRegisterCode, cancellationToken);
        }

        public Task<uint?> FindLastLocationResponseAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLastLocationResponseAddressAsync(cashRegisterCode, cancellationToken);
        }

        public Task<IReadOnlyList<RegistrationRequestEntry>> FindLatestFailedRegistrationsAsync(CancellationToken cancellationToken)
        {
            return Registrations.FindLatestFailedRegistrationsAsync(cancellationToken);
        }

        public Task<LocationRegistrationRequestEntry?> FindLatestLocationRegistrationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLatestLocationRegistrationAsync(cashRegisterCode, cancellationToken);
        }

        public Task<IReadOnlyList<LocationRegistrationRequestEntry>> FindLatestLocationRegistrationsAsync(LocationRegistrationFilter filter, CancellationToken cancellationToken)
        {
            return Registrations.FindLatestLocationRegistrationsAsync(filter, cancellationToken);
        }

        public Task<uint?> FindLastReceiptRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLastReceiptRequestAddressAsync(cashRegisterCode, cancellationToken);
        }

        public Task<uint?> FindLastReceiptResponseAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindLastReceiptResponseAddressAsync(cashRegisterCode, cancellationToken);
        }

        /// <summary>
        /// Gives the caller a forwarding name that differs from the one used by the registration
        /// service.
        /// </summary>
        public Task<uint?> FindFirstUnprocessedRegistrationRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            return Registrations.FindFirstUnprocessedRequestAddressAsync(cashRegisterCode, cancellationToken);
        }

        /// <summary>
        /// Collects codes from identities and certificates only, one after the other, and removes
        /// duplicates with the ORPCode comparer. For example, identities {A, B} and certificates
        /// {B, C} yield {A, B, C}, in first-seen order.
        /// </summary>
        public async Task<IReadOnlyCollection<ORPCode>> GetCashRegisterCodesAsync(CancellationToken cancellationToken)
        {
            var identityCashRegisterCodes = await Identities.GetCashRegisterCodesAsync(cancellationToken).ConfigureAwait(false);
            var certificateCashRegisterCodes = await Certificates.GetCashRegisterCodesAsync(cancellationToken).ConfigureAwait(false);

            return identityCashRegisterCodes.Concat(certificateCashRegisterCodes)
                .Distinct(ORPCode.EqualityComparer.Instance)
                .ToList()
                .AsReadOnly();
        }

        /// <summary>
        /// Inserts only unknown entries, with options typed for them, and adds none of the
        /// transaction handling of the mixed-batch overload.
        /// </summary>
        public Task<InsertBatchResult<UnknownEntry>> InsertAsync(IEnumerable<UnknownEntry> entries, InsertBatchOptions<UnknownEntry> options, CancellationToken cancellationToken)
        {
            return Unknowns.InsertAsync(entries, options, cancellationToken);
        }

        /// <summary>
        /// Inserts a mixed batch by splitting it on runtime type and calling each kind's service in
        /// a fixed order: backups, certificates, identities, registrations, unknowns. Entries that
        /// are none of these five types are ignored.
        /// </summary>
        public async Task<InsertBatchResult> InsertAsync(IEnumerable<Entry> entries, InsertBatchOptions options, CancellationToken cancellationToken)
        {
            if (entries is null)
                throw new ArgumentNullException(nameof(entries));

            if (options is null)
                throw new ArgumentNullException(nameof(options));

            // An empty batch returns at once, before any transaction is started.
            if (!entries.Any())
                return InsertBatchResult.Empty;

            // Uses the caller's transaction when one is given; otherwise a new one is started and
            // owned here, and only an owned one is committed and disposed.
            var transaction = options.Transaction ?? BeginTransaction();
            var ownsTransaction = options.Transaction is null;

            try
            {
                // The entries sequence is enumerated again by each OfType here and by Any above,
                // so a lazily built sequence is re-evaluated each time. A kind with no entries
                // skips its service and gets an empty result.
                var backupEntries = entries.OfType<BackupEntry>().ToList();
                // The shared validation settings (skip, stop on first issue) are copied into each
                // kind's options together with that kind's own issue-resolver strategy, and every
                // service call gets the same transaction.
                var backupInsertBatchResult = backupEntries.Count > 0
                    ? await Backups.InsertAsync(backupEntries, new InsertBatchOptions<BackupEntry>(new InsertBatchEntryValidationOptions<BackupEntry>
                    {
                        Skip = options.SkipValidation,
                        StopOnFirstIssue = options.StopOnFirstValidationIssue,
                        IssueResolverStrategy = options.Backups.ValidationIssueResolverStrategy
                    }) { Transaction = transaction }, cancellationToken).ConfigureAwait(false)
                    : InsertBatchResult<BackupEntry>.Empty;

                var certificateEntries = entries.OfType<CertificateEntry>().ToList();
                var certificateInsertBatchResult = certificateEntries.Count > 0
                    ? await Certificates.InsertAsync(certificateEntries, new InsertBatchOptions<CertificateEntry>(new InsertBatchEntryValidationOptions<CertificateEntry>
                    {
                        Skip = options.SkipValidation,
                        StopOnFirstIssue = options.StopOnFirstValidationIssue,
                        IssueResolverStrategy = options.Certificates.ValidationIssueResolverStrategy
                    }) { Transaction = transaction }, cancellationToken).ConfigureAwait(false)
                    : InsertBatchResult<CertificateEntry>.Empty;

                var identityEntries = entries.OfType<IdentityEntry>().ToList();
                var identityInsertBatchResult = identityEntries.Count > 0
                    ? await Identities.InsertAsync(identityEntries, new InsertBatchOptions<IdentityEntry>(new InsertBatchEntryValidationOptions<IdentityEntry>
                    {
                        Skip = options.SkipValidation,
                        StopOnFirstIssue = options.StopOnFirstValidationIssue,
                        IssueResolverStrategy = options.Identities.ValidationIssueResolverStrategy
                    }) { Transaction = transaction }, cancellationToken).ConfigureAwait(false)
                    : InsertBatchResult<IdentityEntry>.Empty;

                var registrationEntries = entries.OfType<RegistrationEntry>().ToList();
                // Registrations use their own option and validation types instead of the generic
                // InsertBatchOptions.
                var registrationInsertBatchResult = registrationEntries.Count > 0
                    ? await Registrations.InsertAsync(registrationEntries, new InsertBatchRegistrationEntryOptions(new InsertBatchRegistrationEntryValidationOptions
                    {
                        Skip = options.SkipValidation,
                        StopOnFirstIssue = options.StopOnFirstValidationIssue,
                        IssueResolverStrategy = options.Registrations.ValidationIssueResolverStrategy
                    }) { Transaction = transaction }, cancellationToken).ConfigureAwait(false)
                    : InsertBatchResult<RegistrationEntry>.Empty;

                var unknownEntries = entries.OfType<UnknownEntry>().ToList();
                var unknownInsertBatchResult = unknownEntries.Count > 0
                    ? await Unknowns.InsertAsync(unknownEntries, new InsertBatchOptions<UnknownEntry>(new InsertBatchEntryValidationOptions<UnknownEntry>
                    {
                        Skip = options.SkipValidation,
                        StopOnFirstIssue = options.StopOnFirstValidationIssue,
                        IssueResolverStrategy = options.Unknowns.ValidationIssueResolverStrategy
                    }) { Transaction = transaction }, cancellationToken).ConfigureAwait(false)
                    : InsertBatchResult<UnknownEntry>.Empty;

                // Fixes the order of the merged lists: backup results first, unknown results last.
                var results = new InsertBatchResult[] { backupInsertBatchResult, certificateInsertBatchResult, identityInsertBatchResult, registrationInsertBatchResult, unknownInsertBatchResult };

                // Replaced and Deleted are copied into lists here; Insert, Inserted, Skipped and
                // ValidationResults are passed on as unevaluated SelectMany sequences over the
                // per-kind results.
                var finalResult = new InsertBatchResult(
                    results.SelectMany(i => i.Insert),
                    results.SelectMany(i => i.Inserted),
                    results.SelectMany(i => i.Skipped),
                    results.SelectMany(i => i.Replaced).ToList(),
                    results.SelectMany(i => i.Deleted).ToList(),
                    results.SelectMany(i => i.ValidationResults));

                // A caller-supplied transaction is left open, so the caller decides whether the
                // whole batch commits.
                if (ownsTransaction)
                    transaction.Commit();

                return finalResult;
            }
            catch (Exception)
            {
                // Rolls back on any failure, including a caller-supplied transaction, then
                // rethrows the original exception.
                transaction.Rollback();

                throw;
            }
            finally
            {
                // Only a transaction started here is disposed; a caller's transaction stays
                // theirs.
                if (ownsTransaction)
                    transaction.Dispose();
            }
        }

        /// <summary>
        /// Inserts one entry with validation turned on and discards the result; any other options
        /// keep the builder's defaults.
        /// </summary>
        internal async Task InsertAsync(Entry entry, CancellationToken cancellationToken)
        {
            var options = new InsertOptionsBuilder()
                .SetSkipValidation(false)
                .Build();

            await InsertAsync(entry, options, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Routes one entry to the service for its runtime type, wrapping the shared options in
        /// that kind's option type. No transaction is started here.
        /// </summary>
        public async Task<InsertResult> InsertAsync(Entry entry, InsertOptions options, CancellationToken cancellationToken)
        {
            if (entry is null)
                throw new ArgumentNullException(nameof(entry));

            if (options is null)
                throw new ArgumentNullException(nameof(options));

            // Arms are checked top to bottom, so an entry is matched by the first type it is. An
            // Entry of any other subtype throws NotImplementedException.
            return entry switch
            {
                RegistrationEntry r => await Registrations.InsertAsync(r, new InsertRegistrationEntryOptions(options), cancellationToken).ConfigureAwait(false),
                UnknownEntry u => await Unknowns.InsertAsync(u, new InsertOptions<UnknownEntry>(options), cancellationToken).ConfigureAwait(false),
                BackupEntry b => await Backups.InsertAsync(b, new InsertOptions<BackupEntry>(options), cancellationToken).ConfigureAwait(false),
                CertificateEntry c => await Certificates.InsertAsync(c, new InsertOptions<CertificateEntry>(options), cancellationToken).ConfigureAwait(false),
                IdentityEntry i => await Identities.InsertAsync(i, new InsertOptions<IdentityEntry>(options), cancellationToken).ConfigureAwait(false),
                _ => throw new NotImplementedException()
            };
        }

        /// <summary>
        /// Reads each kind's last memory pointer one after another and takes their maximum via
        /// MathHelper.Max. The block count is that pointer's NextEntryAddress, or 0 when the
        /// maximum is null. For example, if the highest pointer has NextEntryAddress 42, the result
        /// is 42.
        /// </summary>
        public async Task<uint> GetBlocksCountAsync(CancellationToken cancellationToken)
        {
            var lastRegistrationPointer = await Registrations.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
            var lastCertificatePointer = await Certificates.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
            var lastIdentityPointer = await Identities.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
            var lastBackupPointer = await Backups.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
            var lastUnknownPointer = await Unknowns.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);

            var pointer = MathHelper.Max(lastRegistrationPointer, lastCertificatePointer, lastIdentityPointer, lastBackupPointer, lastUnknownPointer);

            // The NextEntryAddress value is cast to uint.
            return (uint)(pointer?.NextEntryAddress ?? 0);
        }

        /// <summary>
        /// Clears every kind in one transaction. If any delete throws, Commit is never reached and
        /// the using block disposes the transaction uncommitted.
        /// </summary>
        public async Task DeleteAllAsync(CancellationToken cancellationToken)
        {
            using var transaction = BeginTransaction();

            await DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);

            transaction.Commit();
        }

        /// <summary>
        /// Deletes run one after another in a fixed order (backups, certificates, identities,
        /// registrations, unknowns), all on the given transaction; committing is left to the
        /// caller.
        /// </summary>
        private async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
        {
            await Backups.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);
            await Certificates.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);
            await Identities.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);
            await Registrations.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);
            await Unknowns.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Standard dispose pattern. Managed resources are released only when disposing is true,
        /// and the flag is set either way so a repeated call does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // The connection goes first, and only when owned; the factory built on it is
                    // disposed after.
                    if (ownsConnection)
                        databaseConnection.Dispose();

                    ((IDisposable)databaseContextFactory).Dispose();

                    Disposed?.Invoke(this, EventArgs.Empty);
                }

                disposed = true;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // No finalizer is declared, so this is the only path into Dispose(bool).
            Dispose(true);
        }
    }
}
