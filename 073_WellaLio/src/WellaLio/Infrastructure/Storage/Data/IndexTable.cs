/*
 * Keeps an index table, held in a repository, in step with the blocks written to a memory storage.
 * Every query and write method except GetStatusAsync first compares the table's block count (the
 * NextEntryAddress of its last entry) with the storage trailer's block count. If the table lags,
 * the missing entries are rebuilt from storage records. Gaps of up to 50 blocks are filled
 * silently by a forward scan, while larger gaps throw until RestoreAsync is called, which may
 * instead choose a backwards scan guided by a backup record. A factory picks the restorer by mode
 * and hands it a context holding both counts.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Services;
using Printing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Core.Data;

namespace WellaLio.Infrastructure.Storage.Data
{
	internal sealed class IndexTable
	{
		#region Constructors
		/// <summary>
		/// All four dependencies are required. The serializer is only passed on to the backwards
		/// restorer.
		/// </summary>
		public IndexTable(IndexTableEntryRepository repository, MemoryStorage memory, PrinterConfig serializer, Microsoft.Extensions.Logging.ILogger logger)
		{
			Logger = logger ?? throw new ArgumentNullException(nameof(logger));
			Repository = repository ?? throw new ArgumentNullException(nameof(repository));
			Memory = memory ?? throw new ArgumentNullException(nameof(memory));
			Serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
		}
		#endregion

		#region Properties
		private Microsoft.Extensions.Logging.ILogger Logger { get; }
		private IndexTableEntryRepository Repository { get; }
		private MemoryStorage Memory { get; }
		private PrinterConfig Serializer { get; }
		#endregion

		#region Methods
		/// <summary>
		/// Delegates to the paged overload with skip 0 and a null take.
		/// </summary>
		public Task<IReadOnlyList<IndexTableEntry>> GetAllAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
		{
			return GetAllAsync(query, 0, null, cancellationToken);
		}
		public async Task<IReadOnlyList<IndexTableEntry>> GetAllAsync(IndexTableEntryQuery query, int skip, int? take, CancellationToken cancellationToken)
		{
			if (query is null)
				throw new ArgumentNullException(nameof(query));

			// The recency check runs before reading so results include entries for blocks already
			// in storage. It can throw StorageException when the gap is too large to restore
			// implicitly.
			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.GetAllAsync(query, skip, take, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Returns the repository's first entry by address matching the query, once the table has
		/// been brought up to date.
		/// </summary>
		public async Task<IndexTableEntry> FrstOrDefaultAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
		{
			if (query is null)
				throw new ArgumentNullException(nameof(query));

			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.FirstOrDefaulByAddressAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}
		public async Task<IndexTableEntry> LastOrDefaultAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
		{
			if (query is null)
				throw new ArgumentNullException(nameof(query));

			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.LastOrDefaultByAddressAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Without a query this is the last entry of the whole table.
		/// </summary>
		public async Task<IndexTableEntry> LastOrDefaultAsync(CancellationToken cancellationToken)
		{
			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.LastOrDefaultByAddressAsync(cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Like every reader here, restores first, so the answer reflects all blocks in storage.
		/// </summary>
		public async Task<bool> ExistsAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
		{
			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.ExistsAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}
		public async Task<int> CountAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
		{
			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			return await Repository
				.CountAsync(query, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Uses the entry-aware recency check, so appending exactly at the end of the table does
		/// not trigger a restore.
		/// </summary>
		public async Task InsertAsync(IndexTableEntry entry, CancellationToken cancellationToken)
		{
			if (entry is null)
				throw new ArgumentNullException(nameof(entry));

			await EnsureRecencyAsync(entry, cancellationToken).ConfigureAwait(false);

			await Repository
				.InsertAsync(entry, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// The table is brought up to date first, so entries restored from storage can be marked
		/// too.
		/// </summary>
		public async Task MarkAsProcessedByOriginUuidAsync(Guid originUuid, CancellationToken cancellationToken)
		{
			await EnsureRecencyAsync(cancellationToken).ConfigureAwait(false);

			await Repository
				.MarkAsProcessedByOriginUuidAsync(originUuid, cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// Reports both counts without restoring anything. An empty table has no last entry and is
		/// reported as 0 blocks.
		/// </summary>
		public async Task<IIndexTableStatus> GetStatusAsync(CancellationToken cancellationToken)
		{
			var indexTableBlocksCount = await GetIndexTableBlocksCountAsync(cancellationToken).ConfigureAwait(false);
			var memoryUsedBlocksCount = await GetMemoryBlocksCountAsync(cancellationToken).ConfigureAwait(false);

			return new IndexTableStatus(
				indexTableBlocksCount ?? 0,
				memoryUsedBlocksCount);
		}
		/// <summary>
		/// The table's block count is the NextEntryAddress of its last entry by address, the first
		/// block not yet indexed. It is null when the table is empty.
		/// </summary>
		private async Task<uint?> GetIndexTableBlocksCountAsync(CancellationToken cancellationToken)
		{
			var incompleteIndexTableEntry = await Repository
				.LastOrDefaultByAddressAsync(cancellationToken)
				.ConfigureAwait(false);

			return incompleteIndexTableEntry?.NextEntryAddress;
		}
		/// <summary>
		/// The storage side of the comparison is the BlocksCount stored in the trailer record.
		/// </summary>
		private async Task<uint> GetMemoryBlocksCountAsync(CancellationToken cancellationToken)
		{
			var trailerRecord = await Memory
				.GetTrailerRecordAsync(cancellationToken)
				.ConfigureAwait(false);

			return trailerRecord.BlocksCount;
		}

		/// <summary>
		/// Forcing skips the 50-block limit, and the caller picks the mode and receives progress. A
		/// zero gap still returns early, and a table larger than storage still throws.
		/// </summary>
		public async Task RestoreAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
		{
			var indexTableBlocksCount = await GetIndexTableBlocksCountAsync(cancellationToken).ConfigureAwait(false);
			var memoryBlocksCount = await GetMemoryBlocksCountAsync(cancellationToken).ConfigureAwait(false);

			await EnsureRecencyAsync(
				indexTableBlocksCount,
				memoryBlocksCount,
				mode,
				progress,
				forceRestore: true,
				cancellationToken)
				.ConfigureAwait(false);
		}
		/// <summary>
		/// The implicit check always uses full mode, no progress reporting and no forcing.
		/// </summary>
		private async Task EnsureRecencyAsync(CancellationToken cancellationToken)
		{
			var indexTableBlocksCount = await GetIndexTableBlocksCountAsync(cancellationToken).ConfigureAwait(false);
			var memoryBlocksCount = await GetMemoryBlocksCountAsync(cancellationToken).ConfigureAwait(false);

			await EnsureRecencyAsync(
				indexTableBlocksCount,
				memoryBlocksCount,
				IndexTableRestorationMode.Full,
				null, // progress reporting is not relevant when not forced restoration
				forceRestore: false,
				cancellationToken)
				.ConfigureAwait(false);
		}
		private async Task EnsureRecencyAsync(IndexTableEntry indexTableEntryToInsert, CancellationToken cancellationToken, IProgress<IIndexTableRestorationStatus> progress = null)
		{
			// An entry at address N is in order when the table currently ends at block N. Address
			// 0 maps to null, which is what an empty table reports, so the first entry also
			// matches. Example: the last entry has NextEntryAddress 120 and the new entry has
			// address 120, so nothing else happens.
			var expectedIndexTableBlocksCount = indexTableEntryToInsert.Address != 0U
				? (uint?)indexTableEntryToInsert.Address
				: null;

			var indexTableBlocksCount = await GetIndexTableBlocksCountAsync(cancellationToken).ConfigureAwait(false);

			// Storage is only read when the table's end differs from the new entry's address.
			if (indexTableBlocksCount != expectedIndexTableBlocksCount)
			{
				var memoryBlocksCount = await GetMemoryBlocksCountAsync(cancellationToken).ConfigureAwait(false);

				await EnsureRecencyAsync(
					indexTableBlocksCount,
					memoryBlocksCount,
					IndexTableRestorationMode.Full,
					progress,
					forceRestore: false,
					cancellationToken)
					.ConfigureAwait(false);
			}
		}
		private async Task EnsureRecencyAsync(uint? indexTableBlocksCount, uint memoryBlocksCount, IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus> progress, bool forceRestore, CancellationToken cancellationToken)
		{
			// A null count is treated as 0. If the table covers more blocks than storage, the uint
			// subtraction does not give zero (it wraps in an unchecked context), so that case
			// reaches the check below instead of returning.
			var missingBlocksCount = memoryBlocksCount - (indexTableBlocksCount ?? 0);

			if (missingBlocksCount == 0)
				return;

			// A null table count compares as false here, so an empty table never takes this
			// branch.
			if (indexTableBlocksCount > memoryBlocksCount)
			{
				var message = $"Indexovacia tabuľka pokrýva viac záznamov ({indexTableBlocksCount}), ako samotné úložisko ({memoryBlocksCount}).";

				Logger.LogError(message);
				throw new StorageException(message);
			}

			Logger.LogWarning("Indexovacia tabuľka nie je aktuálna: počet chýbajúcich blokov: {missingBlocksCount} (počet blokov v tabuľke: {indexTableNextWriteOffset}, počet blokov v úložisku: {memoryBlocksCount}).", missingBlocksCount, indexTableBlocksCount ?? 0, memoryBlocksCount);

			// Example: storage 200 and table 180 leave a gap of 20, which is restored
			// automatically. A table at 100 leaves a gap of 100, which throws unless forced.
			if (missingBlocksCount > MissingBlocksCountAutoRestoreTreshold && !forceRestore)
			{
				var message = $"Prosím spustite obnovu indexov. Indexovacia tabuľka nie je aktuálna (počet chýbajúcich blokov: {missingBlocksCount}, počet blokov v tabuľke: {indexTableBlocksCount ?? 0}, počet blokov v úložisku: {memoryBlocksCount}).";

				Logger.LogError(message);
				throw new StorageException(message);
			}

			Logger.LogDebug("Spúšťam obnovu indexov.");

			// The context repeats the bound check and gives the restorer a snapshot of both
			// counts.
			var context = new IndexTableRestorationContext(indexTableBlocksCount, memoryBlocksCount);
			var restorer = IndexTableRestorerBase.Create(Repository, Memory, Serializer, mode, context);

			await restorer
				.RestoreAsync(progress, cancellationToken)
				.ConfigureAwait(false);
		}
		#endregion

		#region Fields
		/// <summary>
		/// Largest gap, in blocks, that is restored implicitly during a normal query or insert.
		/// </summary>
		private const uint MissingBlocksCountAutoRestoreTreshold = 50;
		#endregion

		#region Nested types
		/// <summary>
		/// Immutable snapshot of the two counts a restorer works between. Construction rejects a
		/// table count above the storage count.
		/// </summary>
		private sealed class IndexTableRestorationContext
		{
			#region Constructors
			public IndexTableRestorationContext(uint? indexTableBlocksCount, uint memoryUsedBlocksCount)
			{
				if (indexTableBlocksCount.HasValue && indexTableBlocksCount.Value > memoryUsedBlocksCount)
					throw new InvalidOperationException($"Index table blocks count ({indexTableBlocksCount}) could not be greater than memory used blocks count ({memoryUsedBlocksCount})");

				IndexTableBlocksCount = indexTableBlocksCount;
				MemoryUsedBlocksCount = memoryUsedBlocksCount;
			}
			#endregion

			#region Properties
			public uint? IndexTableBlocksCount { get; }
			public uint MemoryUsedBlocksCount { get; }
			#endregion
		}

		/// <summary>
		/// Collects entries without duplicate addresses. The first entry seen for an address is
		/// kept and later ones are dropped.
		/// </summary>
		private sealed class IndexTableEntriesCollection : IReadOnlyCollection<IndexTableEntry>
		{
			private readonly List<IndexTableEntry> items;

			#region Constructors
			public IndexTableEntriesCollection()
			{
				items = new List<IndexTableEntry>();
			}
			#endregion

			#region Properties
			public int Count => items.Count;
			#endregion

			#region Methods
			public void AddIfMissing(IEnumerable<IndexTableEntry> items)
			{
				if (items is null)
					throw new ArgumentNullException(nameof(items));

				foreach (var item in items)
				{
					AddIfMissing(item);
				}
			}
			public void AddIfMissing(IndexTableEntry item)
			{
				if (item is null)
					throw new ArgumentNullException(nameof(item));

				var itemAddress = item.Address;

				// Linear scan, so adding n entries costs O(n²) comparisons.
				var any = items.Any(i => i.Address == itemAddress);

				if (!any)
					items.Add(item);
			}
			#endregion

			public IEnumerator<IndexTableEntry> GetEnumerator()
			{
				return items.GetEnumerator();
			}
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		private abstract class IndexTableRestorerBase
		{
			#region Constructors
			protected IndexTableRestorerBase(IndexTableEntryRepository repository, MemoryStorage memory, IndexTableRestorationContext context)
			{
				Repository = repository ?? throw new ArgumentNullException(nameof(repository));
				Memory = memory ?? throw new ArgumentNullException(nameof(memory));
				Context = context ?? throw new ArgumentNullException(nameof(context));
			}
			#endregion

			#region Properties
			protected IndexTableEntryRepository Repository { get; }
			protected MemoryStorage Memory { get; }
			protected IndexTableRestorationContext Context { get; }
			#endregion

			#region Methods
			internal abstract Task RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken);

			/// <summary>
			/// Reads the storage record that begins at the given block through the IStorageDevice
			/// interface and converts it to an entry.
			/// </summary>
			protected async Task<IndexTableEntry> GetIndexTableEntryAsync(uint blockAddress, CancellationToken cancellationToken)
			{
				var record = await ((IStorageDevice)Memory)
					.GetRecordAtAsync(blockAddress, cancellationToken)
					.ConfigureAwait(false);

				return IndexTableEntry.Create(record);
			}
			/// <summary>
			/// Gives null when storage returns no record for the address. The backwards scan treats
			/// that as the end of its walk.
			/// </summary>
			protected async Task<IndexTableEntry> GetPreceedingIndexTableEntryOrDefaultAsync(uint blockAddress, CancellationToken cancellationToken)
			{
				var record = await ((IStorageDevice)Memory)
					.GetRecordLastOrDefaultAsync(blockAddress, cancellationToken)
					.ConfigureAwait(false);

				return record != null ? IndexTableEntry.Create(record) : null;
			}
			#endregion

			/// <summary>
			/// Full maps to the forward restorer and FromBackupRecords to the backwards one. Any
			/// other value throws InvalidEnumArgumentException.
			/// </summary>
			public static IndexTableRestorerBase Create(IndexTableEntryRepository repository, MemoryStorage memory, PrinterConfig serializer, IndexTableRestorationMode mode, IndexTableRestorationContext context)
			{
				switch (mode)
				{
					case IndexTableRestorationMode.Full:
						return new FullIndexTableRestorer(repository, memory, context);
					case IndexTableRestorationMode.FromBackupRecords:
						return new BackwardsPartialIndexTableRestorer(repository, memory, serializer, context);
					default:
						throw new InvalidEnumArgumentException(nameof(mode), (int)mode, typeof(IndexTableRestorationMode));
				}
			}
		}
		private sealed class FullIndexTableRestorer : IndexTableRestorerBase
		{
			#region Constructors
			public FullIndexTableRestorer(IndexTableEntryRepository repository, MemoryStorage memory, IndexTableRestorationContext context) : base(repository, memory, context)
			{
			}
			#endregion

			#region Methods
			/// <summary>
			/// Walks storage forward from the first unindexed block to the last used block,
			/// inserting one entry per record. Each step advances by the record's BlocksCount.
			/// Example: starting at 180, a 3-block record moves the cursor to 183.
			/// </summary>
			internal override async Task RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
			{
				var repository = Repository;

				var currentBlock = Context.IndexTableBlocksCount ?? 0;
				var memoryUsedBlocksCount = Context.MemoryUsedBlocksCount;

				while (currentBlock < memoryUsedBlocksCount)
				{
					cancellationToken.ThrowIfCancellationRequested();

					var indexTableEntry = await GetIndexTableEntryAsync(currentBlock, cancellationToken).ConfigureAwait(false);

					// For processed transaction types the origin is marked before the entry is
					// inserted. This relies on GetOriginUUID having a value for those types.
					if (IndexTableEntryTypes.IsTypeOf(indexTableEntry.Type) && indexTableEntry.IsProcessed == true)
					{
						// insert processed transactions as processed
						await repository
							.MarkAsProcessedByOriginUuidAsync(indexTableEntry.GetOriginUUID().Value, cancellationToken)
							.ConfigureAwait(false);
					}

					await repository
						.InsertAsync(indexTableEntry, cancellationToken)
						.ConfigureAwait(false);

					currentBlock += indexTableEntry.BlocksCount;

					// Progress reports the next block to read against the total used blocks.
					if (progress != null)
					{
						var state = new IndexTableRestorationStatus(
							currentBlock,
							memoryUsedBlocksCount);

						progress.Report(state);
					}
				}
			}
			#endregion
		}
		private sealed class BackwardsPartialIndexTableRestorer : IndexTableRestorerBase
		{
			private readonly PrinterConfig serializer;

			#region Constructors
			public BackwardsPartialIndexTableRestorer(IndexTableEntryRepository repository, MemoryStorage memory, PrinterConfig serializer, IndexTableRestorationContext context) : base(repository, memory, context)
			{
				this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
			}
			#endregion

			#region Methods
			/// <summary>
			/// Walks storage backwards from the last used block toward the first unindexed one and
			/// collects entries in memory. Everything is inserted only after the walk ends, in
			/// ascending address order.
			/// </summary>
			internal override async Task RestoreAsync(IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken)
			{
				var memoryUsedBlocksCount = Context.MemoryUsedBlocksCount;

				// Nothing has been written, so there is nothing to restore.
				if (memoryUsedBlocksCount == 0)
					return;

				var memory = Memory;
				var serializer = this.serializer;
				var minAddress = Context.IndexTableBlocksCount ?? 0;
				// Kept as int so the cursor can reach -1. Comparing int with uint widens both to
				// long, so -1 >= 0 is false and the loop ends when minAddress is 0.
				var currentBlock = (int)memoryUsedBlocksCount - 1;
				var isBackupReached = false;

				var entriesToInsert = new IndexTableEntriesCollection();

				// Down to minAddress itself, so the record that starts there is read too. The
				// lower bound may also rise part way once a backup record is found.
				while (currentBlock >= minAddress)
				{
					cancellationToken.ThrowIfCancellationRequested();

					var indexTableEntry = await GetPreceedingIndexTableEntryOrDefaultAsync((uint)currentBlock, cancellationToken)
						.ConfigureAwait(false);

					// No record before the cursor means the start of storage has been reached.
					if (indexTableEntry is null)
						break;

					// add when not present
					entriesToInsert.AddIfMissing(indexTableEntry);

					// Only the first backup record found is expanded. Later backup records are
					// collected as plain entries.
					if (indexTableEntry.Type == IndexTableEntryType.Backup && !isBackupReached)
					{
						isBackupReached = true;

						var backupRecord = await BackupRecordReader
							.FromRecordAsync(indexTableEntry, memory, serializer, cancellationToken)
							.ConfigureAwait(false);

						var backupIndexTableEntries = await ProcessBackupRecordAsync(backupRecord, cancellationToken)
							.ConfigureAwait(false);

						// add when not present
						entriesToInsert.AddIfMissing(backupIndexTableEntries);

						// The backup already accounts for entries up to its highest referenced
						// address, so the walk does not need to go below it.
						var backupIndexTableEntryAddress = backupRecord.MaxIndexTableEntryAddress();

						// A backup referring to no entries gives no new bound, and the walk stops
						// here.
						if (backupIndexTableEntryAddress is null)
							break;

						// Math.Max keeps the bound from dropping below blocks the table already
						// covers.
						minAddress = Math.Max(minAddress, backupIndexTableEntryAddress.Value);
					}

					// Jumps to the block just before the found record starts. Example: a record
					// starting at 195 moves the cursor to 194.
					currentBlock = (int)indexTableEntry.Address - 1;

					if (progress != null)
					{
						// Estimate of progress: minAddress plus the blocks scanned so far, capped
						// at the total. Example: total 200, minAddress 180, cursor 194 gives 180 +
						// 5 = 185.
						var state = new IndexTableRestorationStatus(
							(uint)Math.Min(minAddress + (memoryUsedBlocksCount - currentBlock - 1L), memoryUsedBlocksCount),
							memoryUsedBlocksCount);

						progress.Report(state);
					}
				}

				await InsertEntriesAsync(entriesToInsert, cancellationToken)
					.ConfigureAwait(false);
			}
			/// <summary>
			/// For each backup transaction, reads the entry at every address present among its six
			/// optional fields. Entries are read in field order, and duplicates are removed later
			/// by AddIfMissing.
			/// </summary>
			private async Task<IReadOnlyCollection<IndexTableEntry>> ProcessBackupRecordAsync(BackupRecord backupRecord, CancellationToken cancellationToken)
			{
				if (backupRecord is null)
					throw new ArgumentNullException(nameof(backupRecord));

				var result = new List<IndexTableEntry>();

				foreach (var item in backupRecord.BackupTransactions)
				{
					if (item.Request.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.Request.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
					if (item.Response.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.Response.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
					if (item.OriginalTrzba.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.OriginalTrzba.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
					if (item.OriginalTrzbaRes.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.OriginalTrzbaRes.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
					if (item.OriginalAdditive.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.OriginalAdditive.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
					if (item.OriginalAdditiveRes.HasValue)
					{
						var indexTableEntry = await GetIndexTableEntryAsync(item.OriginalAdditiveRes.Value, cancellationToken)
							.ConfigureAwait(false);

						result.Add(indexTableEntry);
					}
				}

				return result;
			}
			/// <summary>
			/// Inserts in ascending address order whatever order the entries were collected in.
			/// Unlike the forward restorer, it uses InsertIfUniqueByAddressAsync.
			/// </summary>
			private async Task InsertEntriesAsync(IReadOnlyCollection<IndexTableEntry> entries, CancellationToken cancellationToken)
			{
				if (entries is null)
					throw new ArgumentNullException(nameof(entries));

				var repository = Repository;

				foreach (var entry in entries.OrderBy(i => i.Address))
				{
					// Marks processed transactions by their origin before inserting them, as the
					// forward restorer does.
					if (IndexTableEntryTypes.IsTypeOf(entry.Type) && entry.IsProcessed == true)
					{
						// insert processed transactions as processed
						await repository
							.MarkAsProcessedByOriginUuidAsync(entry.GetOriginUUID().Value, cancellationToken)
							.ConfigureAwait(false);
					}

					await repository
						.InsertIfUniqueByAddressAsync(entry, cancellationToken)
						.ConfigureAwait(false);
				}
			}
			#endregion
		}
		#endregion
	}
}
