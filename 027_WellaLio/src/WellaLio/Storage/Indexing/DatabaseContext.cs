/*
 * Defines the Entity Framework Core context that stores backup, certificate, identity,
 * registration request and response, and unknown records, and reads them back as entry objects.
 * The constructor takes all provider settings from injected options, and OnModelCreating sets
 * table names, index names, uniqueness rules, the Type discriminator shared by the registration
 * subtypes, and the one-to-one link from a response to its request by UUID. The six
 * Find...ByIdAsync methods each load the rows whose Id is in a given list in one query, then
 * convert them through the entities' To...Entry methods. Since lazy loading is off, related rows
 * appear only where a query includes them.
 */
namespace WellaLio.Storage.Indexing.Domain;

using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using WellaLio.Storage.Indexing.Domain.Entities;

using Microsoft.EntityFrameworkCore;

using InterceptingDbContext = global::ConflictResolution.InterceptingDbContext;
using DefaultMemoryEntry = WellaLio.Storage.Indexing.Domain.BackupEntry;
using DailyReportEntry = WellaLio.Storage.Indexing.Domain.CertificateEntry;
using ShiftReportEntry = WellaLio.Storage.Indexing.Domain.IdentityEntry;
using RegistrationBase = WellaLio.Storage.Indexing.Domain.RegistrationRequestEntry;
using ResponseBase = WellaLio.Storage.Indexing.Domain.RegistrationResponseEntry;
using FreeSpaceEntry = WellaLio.Storage.Indexing.Domain.UnknownEntry;
using RegistrationType = WellaLio.Core.Data.RegistrationType;

/// <summary>
/// Unit-of-work context over the indexing tables; its Find methods return detached entry objects,
/// not the tracked entities themselves.
/// </summary>
internal sealed class DatabaseContext : InterceptingDbContext
{
    public DatabaseContext(DbContextOptions<DatabaseContext> options)
        : base(options)
    {
        // With lazy loading off, reading a navigation such as Response never triggers an extra
        // query, so callers must use Include or get null.
        ChangeTracker.LazyLoadingEnabled = false;
    }

    /// <summary>
    /// The null! initialisers only satisfy nullable analysis; the DbContext base constructor
    /// assigns a DbSet to each settable DbSet property.
    /// </summary>
    public DbSet<Backup>                             Backups                { get; set; } = null!;
    public DbSet<Certificate>                        Certificates           { get; set; } = null!;
    public DbSet<Identity>                           Identities             { get; set; } = null!;
    public DbSet<RegistrationRequest>                RegistrationRequests   { get; set; } = null!;
    public DbSet<RegistrationResponse>               RegistrationResponses  { get; set; } = null!;
    public DbSet<ReceiptRegistrationRequest>         ReceiptRegistrationRequests  { get; set; } = null!;
    public DbSet<ReceiptRegistrationResponse>        ReceiptRegistrationResponses { get; set; } = null!;
    public DbSet<LocationRegistrationRequest>        LocationRegistrationRequests { get; set; } = null!;
    public DbSet<LocationRegistrationResponse>       LocationRegistrationResponses { get; set; } = null!;
    public DbSet<Unknown>                            Unknowns               { get; set; } = null!;

    /// <summary>
    /// Left empty so the provider and connection come only from the options given to the
    /// constructor.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Keyless and mapped to no table or view: these result types are not tracked and can only
        // be filled by raw SQL queries, never inserted through the context.
        modelBuilder.Entity<RegistrationRequestEntryValidationResult>(eb =>
            {
                eb.HasNoKey();
                eb.ToView(null);
            }
        );
        modelBuilder.Entity<RegistrationResponseEntryValidationResult>(eb =>
            {
                eb.HasNoKey();
                eb.ToView(null);
            }
        );
        modelBuilder.Entity<DuplicateRegistrationBatchIsProcessedValidationResult>(eb =>
            {
                eb.HasNoKey();
                eb.ToView(null);
            }
        );
        modelBuilder.Entity<RegistrationRequestResponse>(eb =>
            {
                eb.HasNoKey();
                eb.ToView(null);
            }
        );

        #region Backup

        modelBuilder.Entity<Backup>()
            .ToTable(EntityConstants.Backup.Table);

        // Plain, non-unique index to speed lookups by Address; duplicate addresses are allowed
        // here, unlike for registrations.
        modelBuilder.Entity<Backup>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.Backup.Index.Address);

        #endregion

        #region Certificate

        modelBuilder.Entity<Certificate>()
            .ToTable(EntityConstants.Certificate.Table);

        modelBuilder.Entity<Certificate>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.Certificate.Index.Address);

        #endregion

        #region Identity

        modelBuilder.Entity<Identity>()
            .ToTable(EntityConstants.Identity.Table);

        modelBuilder.Entity<Identity>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.Identity.Index.Address);

        #endregion

        #region Registration (RegistrationRequest, ReceiptRegistrationRequest, LocationRegistrationRequest)

        // Requests of both kinds share one table, and the Type column tells them apart: a row with
        // Type Receipt loads as ReceiptRegistrationRequest, a row with Location as
        // LocationRegistrationRequest.
        modelBuilder.Entity<RegistrationRequest>()
            .ToTable(EntityConstants.RegistrationRequest.Table)
            .HasDiscriminator(r => r.Type)
                .HasValue<ReceiptRegistrationRequest>(RegistrationType.Receipt)
                .HasValue<LocationRegistrationRequest>(RegistrationType.Location);

        // Optional one-to-one: a request may exist without a response, and deleting a request
        // through the context also deletes its tracked response.
        modelBuilder.Entity<RegistrationRequest>()
            .HasOne(i => i.Response)
            .WithOne(j => j.Request)
            .IsRequired(false)
            .HasForeignKey<RegistrationResponse>(k => k.RequestUUID)
            .OnDelete(DeleteBehavior.Cascade);

        modelBuilder.Entity<RegistrationRequest>()
            .HasKey(i => i.Id)
                .HasName(EntityConstants.RegistrationRequest.PrimaryKey);

        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.RegistrationRequest.Index.Address)
                    .IsUnique();

        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => i.UUID)
                .HasName(EntityConstants.RegistrationRequest.Index.UUID)
                    .IsUnique();

        // Allows resends of one origin but not repeats: OriginUUID X with SendingCount 1 and then
        // 2 saves, while a second row with X and 1 fails on SaveChanges.
        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => new { i.OriginUUID, i.SendingCount })
                .HasName(EntityConstants.RegistrationRequest.Index.OriginArchiveId)
                    .IsUnique();

        // The same rule keyed by cash register and internal id; InternalId is optional, set
        // further down.
        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => new { i.CashRegisterCode, i.InternalId, i.SendingCount })
                .HasName(EntityConstants.RegistrationRequest.Index.CashRegisterInternalArchiveId)
                    .IsUnique();

        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => new { i.CashRegisterCode, i.ExternalId, i.SendingCount })
                .HasName(EntityConstants.RegistrationRequest.Index.CashRegisterExternalArchiveId)
                    .IsUnique();

        // A receipt number may recur in a different month or year; within one register, month and
        // year, receipt 15 can be stored once per SendingCount.
        modelBuilder.Entity<ReceiptRegistrationRequest>()
            .HasIndex(i => new { i.CashRegisterCode, i.ReceiptNumber, i.ReceiptNumberMonth, i.ReceiptNumberYear, i.SendingCount })
                .HasName(EntityConstants.RegistrationRequest.Index.CashRegisterReceiptArchiveId)
                    .IsUnique();

        // At most one processed and one unprocessed receipt row per OriginUUID; a third row for
        // that origin in either state is rejected.
        modelBuilder.Entity<ReceiptRegistrationRequest>()
            .HasIndex(i => new { i.OriginUUID, i.IsProcessed })
                .HasName(EntityConstants.RegistrationRequest.Index.OriginProcess)
                    .IsUnique();

        // Same leading columns plus UUID, so a query filtering on origin and processed state can
        // read the UUID from the index alone.
        modelBuilder.Entity<ReceiptRegistrationRequest>()
            .HasIndex(i => new { i.OriginUUID, i.IsProcessed, i.UUID })
                .HasName(EntityConstants.RegistrationRequest.Index.OriginProcessUUID)
                    .IsUnique();

        // Covers queries that filter by register, origin, processed state and sending count, in
        // that column order.
        modelBuilder.Entity<ReceiptRegistrationRequest>()
            .HasIndex(i => new { i.CashRegisterCode, i.OriginUUID, i.IsProcessed, i.SendingCount, i.Address })
                .HasName(EntityConstants.RegistrationRequest.Index.CashRegisterOriginProcessArchive)
                .IsUnique();

        // Serves queries that filter on register, discriminator and address together, or on a
        // leading prefix of those columns.
        modelBuilder.Entity<RegistrationRequest>()
            .HasIndex(i => new { i.CashRegisterCode, i.Type, i.Address })
                .HasName(EntityConstants.RegistrationRequest.Index.CashRegisterTypeAddress)
                    .IsUnique();

        // InternalId and ExternalId become nullable columns, so a request need not carry either
        // id.
        modelBuilder.Entity<RegistrationRequest>()
            .Property(i => i.InternalId)
                .IsRequired(false);

        modelBuilder.Entity<RegistrationRequest>()
            .Property(i => i.ExternalId)
                .IsRequired(false);

        #endregion

        #region RegistrationResponse

        modelBuilder.Entity<RegistrationResponse>()
            .ToTable(EntityConstants.RegistrationResponse.Table);

        modelBuilder.Entity<RegistrationResponse>()
            .HasDiscriminator(r => r.Type)
                .HasValue<ReceiptRegistrationResponse>(RegistrationType.Receipt)
                .HasValue<LocationRegistrationResponse>(RegistrationType.Location);

        // Sets UUID as the principal key, so RequestUUID is matched against the request's UUID
        // instead of its primary key Id.
        modelBuilder.Entity<RegistrationResponse>()
            .HasOne(i => i.Request)
            .WithOne(j => j.Response)
            .HasPrincipalKey<RegistrationRequest>(k => k.UUID)
            .OnDelete(DeleteBehavior.Restrict);

        modelBuilder.Entity<RegistrationResponse>()
            .HasKey(i => i.Id)
                .HasName(EntityConstants.RegistrationResponse.PrimaryKey);

        modelBuilder.Entity<RegistrationResponse>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.RegistrationResponse.Index.Address)
                    .IsUnique();

        // Unique RequestUUID keeps the link one-to-one: a second response pointing at the same
        // request fails on save.
        modelBuilder.Entity<RegistrationResponse>()
            .HasIndex(i => i.RequestUUID)
                .HasName(EntityConstants.RegistrationResponse.Index.RequestUUID)
                    .IsUnique();

        // Mirrors the request table's register, type and address index for responses.
        modelBuilder.Entity<RegistrationResponse>()
            .HasIndex(i => new { i.CashRegisterCode, i.Type, i.Address })
                .HasName(EntityConstants.RegistrationResponse.Index.CashRegisterTypeAddress)
                    .IsUnique();

        #endregion

        #region Unknown

        modelBuilder.Entity<Unknown>()
            .ToTable(EntityConstants.Unknown.Table);

        // Non-unique lookup index on Address, as for backups.
        modelBuilder.Entity<Unknown>()
            .HasIndex(i => i.Address)
                .HasName(EntityConstants.Unknown.Index.Address);

        #endregion
    }

    #region IndexManagement

    /// <summary>
    /// Returns BackupEntry items for the given ids; ids with no row are simply absent, duplicate
    /// ids yield one item, and result order follows the database, not the ids.
    /// </summary>
    internal async Task<IReadOnlyCollection<DefaultMemoryEntry>> FindBackupsByIdAsync(IEnumerable<int> ids,
        CancellationToken                                                      cancellationToken)
    {
        // The Contains call is translated into a filter in the single SQL query; an empty ids list
        // gives an empty collection.
        var items = await Backups
            .Where(i => ids.Contains(i.Id))
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        // Conversion happens in memory after the query, so ToBackupEntry runs once per loaded row.
        return items.Select(i => i.ToBackupEntry()).ToReadOnlyCollection();
    }

    internal async Task<IReadOnlyCollection<DailyReportEntry>> FindCertificatesByIdAsync(IEnumerable<int> ids,
        CancellationToken                                                             cancellationToken)
    {
        var items = await Certificates
            .Where(i => ids.Contains(i.Id))
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        return items.Select(i => i.ToCertificateEntry()).ToReadOnlyCollection();
    }

    internal async Task<IReadOnlyCollection<ShiftReportEntry>> FindIdentitiesByIdAsync(IEnumerable<int> ids,
        CancellationToken                                                               cancellationToken)
    {
        var items = await Identities
            .Where(i => ids.Contains(i.Id))
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        return items.Select(i => i.ToIdentityEntry()).ToReadOnlyCollection();
    }

    /// <summary>
    /// Loads requests together with their responses in one query, so the conversion can use
    /// Response despite lazy loading being off.
    /// </summary>
    internal async Task<IReadOnlyCollection<RegistrationBase>>
        FindRegistrationsByRequestIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        var items = await RegistrationRequests
            .Include(i => i.Response)
            .Where(i => ids.Contains(i.Id))
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        return items.Select(i => i.ToRegistrationRequestEntry(true)).ToReadOnlyCollection();
    }

    internal async Task<IReadOnlyCollection<ResponseBase>>
        FindRegistrationsByResponseIdAsync(IEnumerable<int> ids, CancellationToken cancellationToken)
    {
        // Request is not included here, so each response's Request navigation is set only if that
        // request is already tracked by this context.
        var items = await RegistrationResponses
            .Where(i => ids.Contains(i.Id))
            .ToListAsync(cancellationToken)
            .ConfigureAwait(false);

        return items.Select(i => i.ToRegistrationResponseEntry(true)).ToReadOnlyCollection();
    }

    /// <summary>
    /// Same pattern as the other Find methods, converting each Unknown row with ToUnknownEntry.
    /// </summary>
    internal async Task<IReadOnlyCollection<FreeSpaceEntry>> FindUnknownsByIdAsync(IEnumerable<int> ids,
        CancellationToken                                                     cancellationToken)
    {
        var items = await Unknowns
           .Where(i => ids.Contains(i.Id))
           .ToListAsync(cancellationToken)
           .ConfigureAwait(false);

        return items.Select(i => i.ToUnknownEntry()).ToReadOnlyCollection();
    }

    #endregion
}
