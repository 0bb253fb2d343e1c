/*
 * An Entity Framework Core context that exposes the IndexTableEntries rows as Entries.
 * OnModelCreating adds no configuration, so the mapping comes entirely from IndexTableEntry's
 * attributes and EF conventions.
 */
using Microsoft.EntityFrameworkCore;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    internal sealed class IndexTableEntryContext : DbContext
    {
        public DbSet<IndexTableEntry> Entries { get; set; }
        public IndexTableEntryContext() : base() { }
        public IndexTableEntryContext(DbContextOptions options) : base(options) { }
        public IndexTableEntryContext(DbContextOptions<IndexTableEntryContext> options) : base(options) { }

        protected override void OnModelCreating(ModelBuilder modelBuilder) { }
    }
}
