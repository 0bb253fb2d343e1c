/*
 * Wraps one database connection and a storage context built on it, and exposes five typed entry
 * services (registrations, certificates, identities, backups, unknowns) behind one facade. Most
 * query methods pass straight through to one service. A few combine services:
 * GetAllCashRegisterCodes merges codes from two of them, FindNextEntryAddress takes the highest
 * memory pointer across all five, and InsertAll splits a mixed batch by runtime type and inserts
 * each group under one shared transaction. ClearAll empties every service inside one transaction.
 * Dispose closes the connection only when the store owns it, disposes the storage context and
 * raises Disposed once.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using CashRegister;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Exchange;
using LicenseVerification;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Storage.Indexing;
using Replies;
using Storage;
using WellaLio.Storage.Indexing.Services;
using WellaLio.Core.Data.Queries;

namespace App.RegistrationSync
{
  /// <summary>
  /// The store owns the connection only when disposeConnection is true, but it always disposes the
  /// storage context it creates.
  /// </summary>
  internal sealed class EntryStore : IDisposable
  {
    /// <summary>
    /// Built from the connection and handed to all five services, so every service reads and writes
    /// through the same connection.
    /// </summary>
    private readonly IStorageContext storageContext;
    private readonly DbConnection connection;
    /// <summary>
    /// When false, Dispose leaves the connection open so the caller can keep using a connection it
    /// owns.
    /// </summary>
    private readonly bool disposeConnection;
    /// <summary>
    /// Backing delegate for the Disposed event, updated without locks by the add and remove
    /// accessors.
    /// </summary>
    private EventHandler disposedHandler;
    /// <summary>
    /// Makes Dispose idempotent: a second call returns before anything is disposed again or
    /// Disposed is raised again.
    /// </summary>
    private bool isDisposed;

    /// <summary>
    /// Raised from Dispose(true) after the connection (if owned) and the storage context have been
    /// disposed.
    /// </summary>
    public event EventHandler Disposed
    {
      add
      {
        // Compare-and-swap loop: build the combined delegate from a snapshot and publish it only
        // if the field still holds that snapshot. Otherwise retry with the value CompareExchange
        // returned. If two threads subscribe at once, one swap fails and retries with the other's
        // delegate, so neither subscription is lost.
        EventHandler comparand = disposedHandler;
        EventHandler exchangeValue;
        do
        {
          exchangeValue = comparand;
          EventHandler value2 = (EventHandler)Delegate.Combine(exchangeValue, value);
          comparand = Interlocked.CompareExchange(ref disposedHandler, value2, exchangeValue);
        }
        while ((object)comparand != exchangeValue);
      }
      remove
      {
        // Same loop for removal. When the last handler is removed, Delegate.Remove yields null, so
        // the null-conditional invoke in Dispose then does nothing.
        EventHandler comparand = disposedHandler;
        EventHandler exchangeValue;
        do
        {
          exchangeValue = comparand;
          EventHandler value2 = (EventHandler)Delegate.Remove(exchangeValue, value);
          comparand = Interlocked.CompareExchange(ref disposedHandler, value2, exchangeValue);
        }
        while ((object)comparand != exchangeValue);
      }
    }

    /// <summary>
    /// Throws ArgumentNullException for a null loggerFactory, checked before the connection. By
    /// default the store takes ownership of the connection.
    /// </summary>
    internal EntryStore(DbConnection connection, ILoggerFactory loggerFactory, bool disposeConnection = true)
    {
      if (loggerFactory == null)
      {
        throw new ArgumentNullException("loggerFactory");
      }
      this.connection = connection ?? throw new ArgumentNullException("connection");
      // The context must exist before the services are created, because each service constructor
      // receives it.
      storageContext = new StorageContext(connection, loggerFactory);
      this.disposeConnection = disposeConnection;
      Registrations = new RegistrationEntryService(storageContext);
      Certificates = new CertificateEntryService(storageContext);
      Identities = new IdentityEntryService(storageContext);
      Backups = new BackupEntryService(storageContext);
      Unknowns = new UnknownEntryService(storageContext);
    }

    private RegistrationEntryService Registrations { get; }

    private CertificateEntryService Certificates { get; }

    private IdentityEntryService Identities { get; }

    private BackupEntryService Backups { get; }

    private UnknownEntryService Unknowns { get; }

    /// <summary>
    /// Opens a transaction on the shared connection. InsertAll and ClearAll call this when they
    /// need a transaction of their own.
    /// </summary>
    public DbTransaction BeginTransaction()
    {
      return connection.BeginTransaction();
    }

    /// <summary>
    /// The database context lives only for this lookup. Disposal follows the await, so the context
    /// stays alive until FindAllAsync's task has completed.
    /// </summary>
    internal async Task<IReadOnlyCollection<StorageEntry>> ProcessEntries(IEnumerable<EntryData> entries, CancellationToken cancellationToken)
    {
      using (DatabaseContext databaseContext = storageContext.GetDatabaseContext())
      {
        return await QueryExtensions.FindAllAsync(entries, databaseContext, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      }
    }

    /// <summary>
    /// Certificate queries forward unchanged to the certificate service.
    /// </summary>
    public Task<IReadOnlyList<DailyReportEntry>> FindCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken)
    {
      return Certificates.FindCertificatesAsync(filter, cancellationToken);
    }

    public Task<DailyReportEntry> FindFirstCertificate(CancellationToken cancellationToken)
    {
      return Certificates.FindFirstCertificateAsync(cancellationToken);
    }

    public Task<IReadOnlyList<DailyReportEntry>> FindLatestCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken)
    {
      return Certificates.FindLatestCertificatesAsync(filter, cancellationToken);
    }

    public Task<DailyReportEntry> FindLatestCertificate(ORPCode key, CancellationToken cancellationToken)
    {
      return Certificates.FindLatestCertificateAsync(key, cancellationToken);
    }

    /// <summary>
    /// Identity queries forward unchanged to the identity service.
    /// </summary>
    public Task<IReadOnlyList<ShiftReportEntry>> FindIdentities(IdentityRecordFilter filter, CancellationToken cancellationToken)
    {
      return Identities.FindIdentitiesAsync(filter, cancellationToken);
    }

    public Task<ShiftReportEntry> FindFirstIdentity(CancellationToken cancellationToken)
    {
      return Identities.FindFirstIdentityAsync(cancellationToken);
    }

    public Task<IReadOnlyList<ShiftReportEntry>> FindLatestIdentities(IdentityRecordFilter filter, CancellationToken cancellationToken)
    {
      return Identities.FindLatestIdentitiesAsync(filter, cancellationToken);
    }

    public Task<ShiftReportEntry> FindLatestIdentity(ORPCode key, CancellationToken cancellationToken)
    {
      return Identities.FindLatestIdentityAsync(key, cancellationToken);
    }

    /// <summary>
    /// Registration queries, counts and per-code address lookups forward unchanged to the
    /// registration service.
    /// </summary>
    public Task<QueryResult<RegistrationBase>> FindRegistrations(RegistrationQuery query, CancellationToken cancellationToken)
    {
      return Registrations.FindRegistrationsAsync(query, cancellationToken);
    }

    public Task<IReadOnlyList<RegistrationBase>> FindUnprocessedRegistrations(CancellationToken cancellationToken)
    {
      return Registrations.FindUnprocessedRegistrationsAsync(cancellationToken);
    }

    public Task<QueryCountResult> CountRegistrations(RegistrationQuery query, CancellationToken cancellationToken)
    {
      return Registrations.CountAsync(query, cancellationToken);
    }

    public Task<IReadOnlyList<UuidPair>> FindUnprocessedRegistrationOriginUuidPairs(CancellationToken cancellationToken)
    {
      return Registrations.FindUnprocessedRegistrationRequestOriginUuidUuidPairsAsync(cancellationToken);
    }

    public Task<ReceiptId> FindLastReceiptId(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLastReceiptIdAsync(key, cancellationToken);
    }

    public Task<ReceiptRequestEntry> FindReceiptRegistration(ReceiptId receiptId, CancellationToken cancellationToken)
    {
      return Registrations.FindReceiptRegistrationAsync(receiptId, cancellationToken);
    }

    /// <summary>
    /// Reads only the backup service's pointer. FindNextEntryAddress instead considers all five
    /// services.
    /// </summary>
    public Task<IndexEntry?> FindLastMemoryPointer(CancellationToken cancellationToken)
    {
      return Backups.FindLastMemoryPointerAsync(cancellationToken);
    }

    public Task<uint?> FindLastIdentityAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Identities.FindLastAddressAsync(key, cancellationToken);
    }

    public Task<uint?> FindLastCertificateAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Certificates.FindLastAddressAsync(key, cancellationToken);
    }

    public Task<uint?> FindLastLocationRequestAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLastLocationRequestAddressAsync(key, cancellationToken);
    }

    public Task<uint?> FindLastLocationResponseAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLastLocationResponseAddressAsync(key, cancellationToken);
    }

    public Task<IReadOnlyList<RegistrationBase>> FindLatestFailedRegistrations(CancellationToken cancellationToken)
    {
      return Registrations.FindLatestFailedRegistrationsAsync(cancellationToken);
    }

    public Task<LocationRegistration> FindLatestLocationRegistration(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLatestLocationRegistrationAsync(key, cancellationToken);
    }

    public Task<IReadOnlyList<LocationRegistration>> FindLatestLocationRegistrations(LocationRegistrationFilter filter, CancellationToken cancellationToken)
    {
      return Registrations.FindLatestLocationRegistrationsAsync(filter, cancellationToken);
    }

    public Task<uint?> FindLastReceiptRequestAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLastReceiptRequestAddressAsync(key, cancellationToken);
    }

    public Task<uint?> FindLastReceiptResponseAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindLastReceiptResponseAddressAsync(key, cancellationToken);
    }

    public Task<uint?> FindFirstUnprocessedRequestAddress(ORPCode key, CancellationToken cancellationToken)
    {
      return Registrations.FindFirstUnprocessedRequestAddressAsync(key, cancellationToken);
    }

    /// <summary>
    /// Identities are queried before certificates, one after the other, and the two lists are
    /// concatenated. Distinct with the ORPCode comparer drops codes found in both and keeps first
    /// occurrences in order. For example, identities {A, B} and certificates {B, C} give {A, B, C}.
    /// </summary>
    public async Task<IReadOnlyCollection<ORPCode>> GetAllCashRegisterCodes(CancellationToken cancellationToken)
    {
      IReadOnlyCollection<ORPCode> cashRegisterCodes = await Identities.GetCashRegisterCodesAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IReadOnlyCollection<ORPCode> second = await Certificates.GetCashRegisterCodesAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      return cashRegisterCodes.Concat(second).Distinct(ORPCode.EqualityComparer.Instance).ToList()
        .AsReadOnly();
    }

    /// <summary>
    /// Passes the caller's validator straight through. No transaction is opened or committed here.
    /// </summary>
    public Task<TypedChangeSet<FreeSpaceEntry>> InsertUnknowns(IEnumerable<FreeSpaceEntry> entries, Validator<FreeSpaceEntry> options, CancellationToken cancellationToken)
    {
      return Unknowns.InsertAsync(entries, options, cancellationToken);
    }

    /// <summary>
    /// Null data or options throw. An empty sequence returns ChangeSet.Empty before any transaction
    /// is opened.
    /// </summary>
    public async Task<ChangeSet> InsertAll(IEnumerable<StorageEntry> data, ValidatorConfiguration options, CancellationToken cancellationToken)
    {
      if (data == null)
      {
        throw new ArgumentNullException("data");
      }
      if (options == null)
      {
        throw new ArgumentNullException("options");
      }
      if (!data.Any())
      {
        return ChangeSet.Empty;
      }
      // A transaction supplied in options is used as is and left for the caller to commit or roll
      // back. Otherwise the method opens its own transaction and alone commits, rolls back and
      // disposes it.
      DbTransaction sharedTransaction = options.Transaction ?? BeginTransaction();
      bool disposeTransaction = options.Transaction == null;
      try
      {
        // Entries are grouped by runtime type and inserted group by group: backups, certificates,
        // identities, registrations, unknowns. Each insert is awaited before the next, because
        // they all share one transaction on one connection. An entry of none of these types falls
        // in no group and shows up in no change set.
        List<DefaultMemoryEntry> backups = data.OfType<DefaultMemoryEntry>().ToList();
        // An empty group yields an empty change set without calling its service. Otherwise a
        // validator is built from the shared skip and stop-on-first-issue flags plus that type's
        // own resolver strategy.
        TypedChangeSet<DefaultMemoryEntry> backupChanges = backups.Count switch
        {
          <= 0 => TypedChangeSet<DefaultMemoryEntry>.Empty,
          _ => await Backups.InsertAsync(backups, new Validator<DefaultMemoryEntry>(new ValidationOptions<DefaultMemoryEntry>
          {
            Skip = options.SkipValidation,
            StopOnFirstIssue = options.StopOnFirstValidationIssue,
            IssueResolverStrategy = options.Backups.ValidationIssueResolverStrategy
          })
          {
            // The service receives the shared transaction through the validator object, which
            // keeps all five groups in the same unit of work.
            Transaction = sharedTransaction
          }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
        };
        List<DailyReportEntry> certificates = data.OfType<DailyReportEntry>().ToList();
        TypedChangeSet<DailyReportEntry> certificateChanges = certificates.Count switch
        {
          <= 0 => TypedChangeSet<DailyReportEntry>.Empty,
          _ => await Certificates.InsertAsync(certificates, new Validator<DailyReportEntry>(new ValidationOptions<DailyReportEntry>
          {
            Skip = options.SkipValidation,
            StopOnFirstIssue = options.StopOnFirstValidationIssue,
            IssueResolverStrategy = options.Certificates.ValidationIssueResolverStrategy
          })
          {
            Transaction = sharedTransaction
          }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
        };
        List<ShiftReportEntry> identities = data.OfType<ShiftReportEntry>().ToList();
        TypedChangeSet<ShiftReportEntry> identityChanges = identities.Count switch
        {
          <= 0 => TypedChangeSet<ShiftReportEntry>.Empty,
          _ => await Identities.InsertAsync(identities, new Validator<ShiftReportEntry>(new ValidationOptions<ShiftReportEntry>
          {
            Skip = options.SkipValidation,
            StopOnFirstIssue = options.StopOnFirstValidationIssue,
            IssueResolverStrategy = options.Identities.ValidationIssueResolverStrategy
          })
          {
            Transaction = sharedTransaction
          }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
        };
        // Registrations use EntityValidator with RegistrationValidationOptions instead of the
        // generic Validator used by the other four groups.
        List<DocumentRecord> registrations = data.OfType<DocumentRecord>().ToList();
        TypedChangeSet<DocumentRecord> registrationChanges = registrations.Count switch
        {
          <= 0 => TypedChangeSet<DocumentRecord>.Empty,
          _ => await Registrations.InsertAsync(registrations, new EntityValidator(new RegistrationValidationOptions
          {
            Skip = options.SkipValidation,
            StopOnFirstIssue = options.StopOnFirstValidationIssue,
            IssueResolverStrategy = options.Registrations.ValidationIssueResolverStrategy
          })
          {
            Transaction = sharedTransaction
          }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
        };
        List<FreeSpaceEntry> unknowns = data.OfType<FreeSpaceEntry>().ToList();
        TypedChangeSet<FreeSpaceEntry> unknownChanges = unknowns.Count switch
        {
          <= 0 => TypedChangeSet<FreeSpaceEntry>.Empty,
          _ => await Unknowns.InsertAsync(unknowns, new Validator<FreeSpaceEntry>(new ValidationOptions<FreeSpaceEntry>
          {
            Skip = options.SkipValidation,
            StopOnFirstIssue = options.StopOnFirstValidationIssue,
            IssueResolverStrategy = options.Unknowns.ValidationIssueResolverStrategy
          })
          {
            Transaction = sharedTransaction
          }, cancellationToken).ConfigureAwait(continueOnCapturedContext: false)
        };
        // Merges the five change sets field by field. If backups inserted 2 entries and
        // certificates inserted 1, the result lists 3 inserted. Replaced and Deleted are copied
        // into lists; the other sequences stay lazy over changeSets.
        IReadOnlyList<ChangeSet> changeSets = new List<ChangeSet> { backupChanges, certificateChanges, identityChanges, registrationChanges, unknownChanges };
        IEnumerable<StorageEntry> inserts = changeSets.SelectMany((ChangeSet p) => p.Insert);
        IEnumerable<StorageEntry> inserted = changeSets.SelectMany((ChangeSet p) => p.Inserted);
        IEnumerable<StorageEntry> skipped = changeSets.SelectMany((ChangeSet p) => p.Skipped);
        List<StorageEntry> replaced = changeSets.SelectMany((ChangeSet p) => p.Replaced).ToList();
        List<StorageEntry> deleted = changeSets.SelectMany((ChangeSet p) => p.Deleted).ToList();
        IEnumerable<ValidationResult> validationResults = changeSets.SelectMany((ChangeSet p) => p.ValidationResults);
        ChangeSet result = new ChangeSet(inserts, inserted, skipped, replaced, deleted, validationResults);
        // Commits an owned transaction only after every group has been inserted and the combined
        // result has been built.
        if (disposeTransaction)
        {
          sharedTransaction.Commit();
        }
        return result;
      }
      catch (Exception)
      {
        // On any failure, an owned transaction is rolled back and the original exception is
        // rethrown. A caller-supplied transaction is left as it is for the caller to handle.
        if (disposeTransaction)
        {
          sharedTransaction.Rollback();
        }
        throw;
      }
      finally
      {
        // An owned transaction is disposed whether it was committed or rolled back.
        if (disposeTransaction)
        {
          sharedTransaction.Dispose();
        }
      }
    }

    /// <summary>
    /// Builds options with Transaction(suppress: false) and discards the BulkOperationResult that
    /// Insert returns.
    /// </summary>
    internal async Task InsertEntry(StorageEntry entry, CancellationToken cancellationToken)
    {
      PrintOptions options = new QueryBuilder().Transaction(suppress: false).Build();
      await Insert(entry, options, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// Null entry or options throw. The switch tests the cases top to bottom and the first matching
    /// type wins. A type outside the five handled ones throws ArgumentOutOfRangeException.
    /// </summary>
    public async Task<BulkOperationResult> Insert(StorageEntry entry, PrintOptions options, CancellationToken cancellationToken)
    {
      if (entry == null)
      {
        throw new ArgumentNullException("entry");
      }
      if (options == null)
      {
        throw new ArgumentNullException("options");
      }
      switch (entry)
      {
      case DocumentRecord document:
        return await Registrations.InsertAsync(document, new RegistrationValidationScope(options), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      case FreeSpaceEntry unknown:
        return await Unknowns.InsertAsync(unknown, new ValidationScope<FreeSpaceEntry>(options), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      case DefaultMemoryEntry backup:
        return await Backups.InsertAsync(backup, new ValidationScope<DefaultMemoryEntry>(options), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      case DailyReportEntry certificate:
        return await Certificates.InsertAsync(certificate, new ValidationScope<DailyReportEntry>(options), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      case ShiftReportEntry identity:
        return await Identities.InsertAsync(identity, new ValidationScope<ShiftReportEntry>(options), cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      default:
        throw new ArgumentOutOfRangeException("entry");
      }
    }

    /// <summary>
    /// Reads each service's last memory pointer in turn and takes the greatest with MaxOfD. The
    /// next write then goes after whichever entry type was stored last. If that gives no value, 0
    /// is returned as the starting address.
    /// </summary>
    public async Task<uint> FindNextEntryAddress(CancellationToken cancellationToken)
    {
      IndexEntry? registrationPointer = await Registrations.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IndexEntry? certificatePointer = await Certificates.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IndexEntry? identityPointer = await Identities.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IndexEntry? backupPointer = await Backups.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IndexEntry? unknownPointer = await Unknowns.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      IndexEntry? lastPointer = NullableAggregates.MaxOfD(new IndexEntry?[] { registrationPointer, certificatePointer, identityPointer, backupPointer, unknownPointer });
      return lastPointer.HasValue ? lastPointer.Value.NextEntryAddress : 0;
    }

    /// <summary>
    /// Commits only after all five deletes finish. An exception skips the commit, and the finally
    /// block disposes the transaction either way.
    /// </summary>
    public async Task ClearAll(CancellationToken cancellationToken)
    {
      DbTransaction transaction = BeginTransaction();
      try
      {
        await DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        transaction.Commit();
      }
      finally
      {
        if (transaction != null)
        {
          ((IDisposable)transaction).Dispose();
        }
      }
    }

    /// <summary>
    /// Deletes in a fixed order, all on the same transaction, each awaited before the next starts.
    /// </summary>
    private async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
    {
      await Backups.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      await Certificates.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      await Identities.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      await Registrations.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
      await Unknowns.DeleteAllAsync(transaction, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
    }

    /// <summary>
    /// With disposing false, only the flag is set. Otherwise the connection (if owned) goes first,
    /// then the storage context, and Disposed is raised last so subscribers see a fully released
    /// store.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (isDisposed)
      {
        return;
      }
      if (disposing)
      {
        if (disposeConnection)
        {
          connection.Dispose();
        }
        ((IDisposable)storageContext).Dispose();
        disposedHandler?.Invoke(this, EventArgs.Empty);
      }
      isDisposed = true;
    }

    /// <summary>
    /// Calls Dispose(true). Any call after the first returns at once because of isDisposed.
    /// </summary>
    public void Dispose()
    {
      Dispose(disposing: true);
    }
  }
}
