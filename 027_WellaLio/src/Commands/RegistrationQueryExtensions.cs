/*
 * Builds Entity Framework Core query pieces for registration records and their storage addresses.
 * ApplyRegistrationFilter picks the latest send of each origin and then chains the smaller
 * filters. The filters only add Where or Include clauses to an IQueryable; nothing reaches the
 * database until one of the async methods runs it. Those methods then fetch one value, one record,
 * a page with its counts, or a whole list or set. Block-position lookups share GetLastBlockAsync,
 * and paged reads share ApplyPagination together with a per-row total count.
 */
using CollectionExtensions;
using Microsoft.EntityFrameworkCore;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Core.Data.Queries;
using RegistrationRequest = WellaLio.Storage.Indexing.Domain.Entities.RegistrationRequest;
using Identity = WellaLio.Storage.Indexing.Domain.Entities.Identity;

#pragma warning disable CA1002

namespace Commands
{
	internal static class RegistrationQueryExtensions
	{
		/// <summary>
		/// <paramref name="filter"/>の条件を適用し、各送信元の最新の送信記録だけを返す。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="filter">適用フィルタ条件</param>
		/// <returns>列挙</returns>
		internal static IQueryable<RegistrationRequest> ApplyRegistrationFilter(
			this IQueryable<RegistrationRequest> source,
			RegistrationFilter filter)
		{
			// Groups on the unfiltered source, so "latest" means the highest SendingCount over
			// every send of an origin, whatever the filter says. For example, sends 1, 2 and 3 of
			// one origin give a batch row (origin, 3).
			var batch = source
				.GroupBy(e => e.OriginUUID, (OriginUUID, records) => new
				{
					OriginUUID,
					SendingCount = records.Max(p => p.SendingCount)
				});

			// The filters below narrow only the records to return, not the batch above. If an
			// origin's latest send fails a filter, that origin yields nothing; an older send that
			// passes does not take its place.
			var caseData = source;

			// A specified receipt-number range replaces the registration-type filter, so
			// filter.Type is ignored in that branch. A bounded range still limits the result to
			// receipts.
			if (filter.ReceiptNumber?.IsSpecified() ?? false)
			{
				caseData = caseData.FilterByReceiptNumberRange(filter.ReceiptNumber);
			}
			else
			{
				caseData = caseData.FilterByProcessStatus(filter.Type);
			}

			if (filter.CashRegisterCode != null)
			{
				caseData = caseData.FilterByCashRegisterCode(filter.CashRegisterCode);
			}

			if (filter.Date != null)
			{
				caseData = caseData.FilterModelByDateRange(filter.Date);
			}

			if (filter.Id.HasValue)
			{
				caseData = caseData.FilterByInternalId(filter.Id.Value);
			}

			if (filter.ExternalId != null)
			{
				caseData = caseData.FilterByExternalId(filter.ExternalId);
			}

			// The argument is a RegistrationRecordProcessStatus?, so this binds to the
			// response-status overload, not the registration-type one above. A null status adds no
			// condition.
			caseData = caseData.FilterByProcessStatus(filter.ProcessStatus);

			// Joining on the anonymous pair (OriginUUID, SendingCount) keeps only records whose
			// SendingCount equals their origin's maximum. Two records sharing an origin and that
			// maximum are both returned.
			var store = caseData
				.Join(
					batch,
					first => new { first.OriginUUID, first.SendingCount },
					second => new { second.OriginUUID, second.SendingCount },
					(x, p) => x);
			return store;
		}

		/// <summary>
		/// 登録種別<paramref name="type"/>で絞り込む。<see langword="null"/>の場合は絞り込まない。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="type">登録種別</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByProcessStatus(this IQueryable<RegistrationRequest> source, RegistrationType? type)
		{
			// A null type returns the query unchanged. Both sides are cast to int, so the types
			// match on their underlying numeric values.
			if (type.HasValue)
			{
				source = source.Where(e => (int)e.Type == (int)type.Value);
			}

			return source;
		}

		/// <summary>
		/// レジコード<paramref name="code"/>で絞り込む。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="code">レジコード</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByCashRegisterCode(this IQueryable<RegistrationRequest> source, ORPCode code)
		{
			// Throws before any query is built. The code is turned into a string first, so the
			// query compares the stored text column with a captured string value.
			ArgumentNullException.ThrowIfNull(code);

			var codeValue = code.ToString();
			return source.Where(e => e.CashRegisterCode == codeValue);
		}

		/// <summary>
		/// 内部識別子<paramref name="internalId"/>で絞り込む。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="internalId">内部識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByInternalId(this IQueryable<RegistrationRequest> source, Guid internalId)
		{
			// The Guid is written in its default hyphenated lower-case form, so stored InternalId
			// text must be in that same format to match.
			var id = internalId.ToString();
			return source.Where(e => e.InternalId == id);
		}

		/// <summary>
		/// 外部識別子<paramref name="id"/>で絞り込む。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="id">外部識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByExternalId(this IQueryable<RegistrationRequest> source, ID? id)
		{
			// A null id gives a null string, so the condition becomes an equality with null rather
			// than being skipped. Unlike the optional filters, this always adds a condition.
			var externalId = id?.ToString();
			return source.Where(e => e.ExternalId == externalId);
		}

		/// <summary>
		/// 登録されているレジコードの一覧を取得する。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>レジコードの列挙</returns>
		internal static async Task<IEnumerable<ORPCode>> FindIdentityAsync(this IQueryable<ICashRegisterCodeQueryableModel> source, CancellationToken cancellationToken)
		{
			// Distinct runs in the database and only the code strings are loaded.
			var codeForms = await source.Select(e => e.CashRegisterCode).Distinct().ToListAsync(cancellationToken).ConfigureAwait(false);
			// The ORPCode values are built lazily from the loaded strings, again on each
			// enumeration of the returned sequence.
			var codeLead = codeForms.Select(e => new ORPCode(e));
			return codeLead;
		}

		/// <summary>
		/// 内部識別子<paramref name="internalId"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="internalId">内部識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterByInternalId<TModel>(this IQueryable<TModel> source, Guid internalId)
			where TModel : IRegistrationInternalIdQueryableModel
		{
			// Same matching as the RegistrationRequest overload, for any model exposing InternalId
			// as text.
			var id = internalId.ToString();
			return source.Where(e => e.InternalId == id);
		}

		/// <summary>
		/// 外部識別子<paramref name="id"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="id">外部識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterByExternalId<TModel>(this IQueryable<TModel> source, ID? id)
			where TModel : IRegistrationExternalIdQueryableModel
		{
			// A null id is not skipped: it matches models whose ExternalId equals null.
			var externalId = id?.ToString();
			var external = source.Where(e => e.ExternalId == externalId);

			return external;
		}

		/// <summary>
		/// 領収書番号の範囲<paramref name="range"/>で絞り込む。範囲が無制限でなければ領収書の登録だけが対象となる。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="range">領収書番号の範囲</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByReceiptNumberRange(this IQueryable<RegistrationRequest> source, ReceiptNumberRange range)
		{
			// Throws on a null range. An unbounded range adds no condition and does not restrict
			// by type.
			ArgumentNullException.ThrowIfNull(range);

			if (!range.IsUnbounded())
			{
				// The type filter comes first, so the cast to ReceiptRegistrationRequest in the
				// conditions below applies only to receipt rows.
				source = source.FilterByProcessStatus(RegistrationType.Receipt);

				if (range.From.HasValue)
				{
					// Both bounds are inclusive. From 100 To 200 keeps receipts 100 through 200,
					// and with only From set, 100 and above.
					var fromNumber = (uint)range.From.Value;
					source = source.Where(e => ((ReceiptRegistrationRequest)e).ReceiptNumber >= fromNumber);
				}

				if (range.To.HasValue)
				{
					var toNumber = (uint)range.To.Value;
					source = source.Where(e => ((ReceiptRegistrationRequest)e).ReceiptNumber <= toNumber);
				}
			}

			return source;
		}

		/// <summary>
		/// 処理状態<paramref name="status"/>で絞り込む。<see langword="null"/>の場合は絞り込まない。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="status">処理状態</param>
		/// <returns>列挙</returns>
		public static IQueryable<RegistrationRequest> FilterByProcessStatus(this IQueryable<RegistrationRequest> source, RegistrationRecordProcessStatus? status)
		{
			// A null status returns the query unchanged. Each case includes Response so it is
			// loaded with the results.
			if (status.HasValue)
			{
				switch (status.Value)
				{
					// Processed: a response exists and is marked processed.
					case RegistrationRecordProcessStatus.Processed:
						source = source
							.Include(e => e.Response)
							.Where(e => e.Response != null && e.Response.IsProcessed);
						break;
					// Unprocessed is the exact complement of Processed, covering both the
					// Unfinished and Failed cases below.
					case RegistrationRecordProcessStatus.Unprocessed:
						source = source
							.Include(e => e.Response)
							.Where(e => e.Response == null || !e.Response.IsProcessed);
						break;
					// Unfinished: no response exists yet.
					case RegistrationRecordProcessStatus.Unfinished:
						source = source
							.Include(e => e.Response)
							.Where(e => e.Response == null);
						break;
					// Failed: a response exists but is not marked processed.
					case RegistrationRecordProcessStatus.Failed:
						source = source
							.Include(e => e.Response)
							.Where(e => e.Response != null && !e.Response.IsProcessed);
						break;
					default:
						// A value outside the four handled members throws rather than returning an
						// unfiltered query.
						throw new ArgumentOutOfRangeException(nameof(status));
				}
			}

			return source;
		}

		/// <summary>
		/// アドレス<paramref name="address"/>の記録が存在するかどうかを返す。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="address">アドレス</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>存在する場合は<see langword="true"/></returns>
		public static async Task<bool> AnyAddressAsync(this IQueryable<IMemoryQueryableModel> source, uint address, CancellationToken cancellationToken)
		{
			// The database runs the existence check; no records are loaded.
			var cond = await source.AnyAsync(e => e.Address == address, cancellationToken).ConfigureAwait(false);
			return cond;
		}

		/// <summary>
		/// 記録の最大のアドレスを返す。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>アドレス</returns>
		public static async Task<uint?> FindIdentityAsync(this IQueryable<IMemoryQueryableModel> source, CancellationToken cancellationToken)
		{
			// Sorts descending and takes the first value, giving the largest Address. On an empty
			// source FirstOrDefault yields the default of the Address type.
			var addressVisual = await source
				.Select(e => e.Address)
				.OrderByDescending(e => e)
				.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
			return addressVisual;
		}

		/// <summary>
		/// 最後のブロックを持つ記録の位置を返す。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>位置。存在しない場合は<see langword="null"/></returns>
		public static async Task<Rank?> FindIdentityAsync(this IQueryable<Identity> source, CancellationToken cancellationToken)
		{
			// GetLastBlockAsync considers only records that have at least one block. The position
			// pairs that entry with the Identity entry type.
			var lastBlock = await source.GetLastBlockAsync(cancellationToken).ConfigureAwait(false);
			if (lastBlock.HasValue)
			{
				return new Rank(lastBlock.Value, EntryType2.Identity);
			}

			return null;
		}

		/// <summary>
		/// 最後のブロックを持つ記録の位置を返す。
		/// </summary>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>位置。存在しない場合は<see langword="null"/></returns>
		public static async Task<Rank?> FindIdentityAsync(this IQueryable<Unknown> source, CancellationToken cancellationToken)
		{
			// Same lookup as the Identity overload, but tags the position with the Unknown entry
			// type.
			var lastBlock = await source.GetLastBlockAsync(cancellationToken).ConfigureAwait(false);
			if (lastBlock.HasValue)
			{
				return new Rank(lastBlock.Value, EntryType2.Unknown);
			}

			return null;
		}

		/// <summary>
		/// <paramref name="pagination"/>の範囲だけを取得する。
		/// </summary>
		/// <typeparam name="TEntity">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="pagination">ページング条件</param>
		/// <returns>列挙</returns>
		public static IQueryable<TEntity> ApplyPagination<TEntity>(this IQueryable<TEntity> source, Pagination pagination) where TEntity : class
		{
			// Adds no ordering, so callers must order the query for stable pages. Skip 20, Take 10
			// returns items 21–30; Skip 0 with no Take returns everything.
			if (pagination.Skip > 0)
			{
				source = source.Skip(pagination.Skip);
			}

			if (pagination.Take.HasValue)
			{
				source = source.Take(pagination.Take.Value);
			}

			return source;
		}

		/// <summary>
		/// 日時の範囲<paramref name="range"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="range">日時の範囲</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterModelByDateRange<TModel>(this IQueryable<TModel> source, DateTimeOffsetRange range)
			where TModel : IDateQueryableModel
		{
			ArgumentNullException.ThrowIfNull(range);

			var datum = source;

			if (!range.IsUnbounded())
			{
				if (range.From is not null)
				{
					var fromTicks = TimestampConversion.ToUtcTicks(range.From.Value);
					datum = datum.Where(e => e.Date >= fromTicks);
				}

				if (range.To is not null)
				{
					var toTicks = TimestampConversion.ToUtcTicks(range.To.Value);
					datum = datum.Where(e => e.Date <= toTicks);
				}
			}

			return datum;
		}

		/// <summary>
		/// レジコード<paramref name="code"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="code">レジコード</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterByCashRegisterCode<TModel>(this IQueryable<TModel> source, ORPCode code)
			where TModel : ICashRegisterCodeQueryableModel
		{
			ArgumentNullException.ThrowIfNull(code);

			var codeValue = code.ToString();
			var regisetred = source.Where(e => e.CashRegisterCode == codeValue);
			return regisetred;
		}

		/// <summary>
		/// 登録種別<paramref name="type"/>で絞り込む。<see langword="null"/>の場合は絞り込まない。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="type">登録種別</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterByProcessStatus<TModel>(this IQueryable<TModel> source, RegistrationType? type)
			where TModel : IRegistrationTypeQueryableModel
		{
			var crypto = source;

			if (type.HasValue)
			{
				crypto = crypto.Where(e => (int)e.Type == (int)type.Value);
			}

			return crypto;
		}

		/// <summary>
		/// 識別子<paramref name="uuid"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="uuid">識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterModelByUuid<TModel>(this IQueryable<TModel> source, Guid uuid)
			where TModel : IRegistrationUuidQueryableModel
		{
			var uuidValue = uuid.ToString();
			var northData = source.Where(e => e.UUID == uuidValue);
			return northData;
		}

		/// <summary>
		/// 送信元の識別子<paramref name="originUuid"/>で絞り込む。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="originUuid">送信元の識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> FilterModelByOriginUuid<TModel>(this IQueryable<TModel> source, Guid originUuid)
			where TModel : IRegistrationOriginUuidQueryableModel
		{
			var originUuidValue = originUuid.ToString();
			return source.Where(e => e.OriginUUID == originUuidValue);
		}

		/// <summary>
		/// 送信元の識別子が<paramref name="originUuid"/>である記録を除外する。
		/// </summary>
		/// <typeparam name="TModel">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="originUuid">送信元の識別子</param>
		/// <returns>列挙</returns>
		public static IQueryable<TModel> ExcludeModelByOriginUuid<TModel>(this IQueryable<TModel> source, Guid originUuid)
			where TModel : IRegistrationOriginUuidQueryableModel
		{
			var originUuidValue = originUuid.ToString();
			return source.Where(e => e.OriginUUID != originUuidValue);
		}

		/// <summary>
		/// <paramref name="pagination"/>の範囲の件数と全体の件数を返す。
		/// </summary>
		/// <typeparam name="T">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="pagination">ページング条件</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>件数</returns>
		internal static async Task<QueryCountResult> ToArrayQueryAsync<T>(this IQueryable<T> source, Pagination pagination, CancellationToken cancellationToken)
		{
			// Each row carries a correlated count of the whole unpaged source. Pagination is
			// applied after the projection, so the total ignores Skip and Take while the page
			// holds only the selected rows.
			var entityCountObjects = await source.Select(e => new
			{
				TotalCount = source.Count()
			}).ApplyPagination(pagination).ToArrayAsync(cancellationToken).ConfigureAwait(false);

			// The page length is the row count. With 45 records, Skip 40 and Take 10 give count 5
			// and total 45.
			var count = entityCountObjects.Length;
			// The total is read from the first row, so an empty page reports 0 even when the
			// source has records. For example, Skip 50 over 45 records gives 0 and 0.
			var totalCount = entityCountObjects.FirstOrDefault()?.TotalCount ?? default;

			return new(count, totalCount);
		}

		/// <summary>
		/// レジコード<paramref name="cashRegisterCode"/>の記録の最大のアドレスを返す。
		/// </summary>
		/// <typeparam name="TModel">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cashRegisterCode">レジコード</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>アドレス</returns>
		internal static async Task<uint?> GetFirstBlockAddressOrNullAsync<TModel>(this IQueryable<TModel> source, ORPCode cashRegisterCode, CancellationToken cancellationToken)
			where TModel : ICashRegisterCodeQueryableModel, IMemoryQueryableModel
		{
			// Returns the largest Address among this register code's records, not the smallest. An
			// empty match yields the default of the Address type.
			var addressAction = await source
				.FilterByCashRegisterCode(cashRegisterCode)
				.Select(e => e.Address)
				.OrderByDescending(e => e)
				.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
			return addressAction;
		}

		/// <summary>
		/// ブロックを持つ記録のうち、アドレスが最大のものを返す。
		/// </summary>
		/// <typeparam name="TModel">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>記録の位置。存在しない場合は<see langword="null"/></returns>
		internal static async Task<IndexEntry?> GetLastBlockAsync<TModel>(this IQueryable<TModel> source, CancellationToken cancellationToken)
			where TModel : IMemoryQueryableModel
		{
			// Only Address and BlocksCount are fetched. Records with no blocks are skipped, and
			// the one with the highest Address wins.
			var lastBlock = await source
				.Select(e => new
				{
					e.Address,
					e.BlocksCount,
				})
				.Where(e => e.BlocksCount > 0)
				.OrderByDescending(e => e.Address)
				.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);

			// A source with no block-bearing records produces null here.
			if (lastBlock is null)
			{
				return null;
			}

			// The entry keeps the start address and block count. Its LastBlockAddress is worked
			// out from these by IndexEntry.
			return new IndexEntry(lastBlock.Address, lastBlock.BlocksCount);
		}

		/// <summary>
		/// 最後のブロックのアドレスを返す。
		/// </summary>
		/// <typeparam name="TModel">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>アドレス。存在しない場合は<see langword="null"/></returns>
		internal static async Task<uint?> GetLastBlockAddressOrNullAsync<TModel>(this IQueryable<TModel> source, CancellationToken cancellationToken)
			where TModel : IMemoryQueryableModel
		{
			var lastBlock = await source.GetLastBlockAsync(cancellationToken).ConfigureAwait(false);
			// Null propagates when no record has blocks.
			return lastBlock?.LastBlockAddress;
		}

		/// <summary>
		/// レジコード<paramref name="cashRegisterCode"/>の記録のうち、日時が最新のものを返す。
		/// </summary>
		/// <typeparam name="TModel">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cashRegisterCode">レジコード</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>記録。存在しない場合は既定値</returns>
		internal static async Task<TModel?> GetLatestByDateAsync<TModel>(this IQueryable<TModel> source, ORPCode cashRegisterCode, CancellationToken cancellationToken)
			where TModel : IDateQueryableModel, ICashRegisterCodeQueryableModel
		{
			// Throws on a null code before FilterByCashRegisterCode is reached. Ties on Date are
			// broken by the database's row order.
			ArgumentNullException.ThrowIfNull(cashRegisterCode);

			var model = await source
				.FilterByCashRegisterCode(cashRegisterCode)
				.OrderByDescending(e => e.Date)
				.FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false);
			return model;
		}

		/// <summary>
		/// <paramref name="addresses"/>のうち、アドレスがまだ記録されていないものを返す。
		/// </summary>
		/// <typeparam name="TModel">列挙型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="addresses">対象の記録</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>記録の列挙</returns>
		internal static async Task<IEnumerable<TModel>> ExceptStoredAddressesAsync<TModel>(this IQueryable<TModel> source, IEnumerable<TModel> addresses, CancellationToken cancellationToken)
			where TModel : IMemoryQueryableModel
		{
			// Every stored address is loaded into memory, and each candidate is checked against
			// that list.
			var storedAddresses = await source.Select(e => e.Address).ToListAsync(cancellationToken).ConfigureAwait(false);
			// The result is lazy and tests candidates only when enumerated. Duplicate candidates
			// with a new address are all kept.
			return addresses.Where(e => !storedAddresses.Contains(e.Address));
		}

		/// <summary>
		/// <paramref name="pagination"/>の範囲の記録を、件数と全体の件数とともに返す。
		/// </summary>
		/// <typeparam name="TModel">列挙</typeparam>
		/// <param name="source">列挙型</param>
		/// <param name="pagination">ページング条件</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>クエリ結果</returns>
		internal static async Task<QueryResult<TModel>> ToArrayAsync<TModel>(this IQueryable<TModel> source, Pagination pagination, CancellationToken cancellationToken)
		{
			// The whole-set request skips the count projection. The result is built from the
			// models alone.
			if (pagination == Pagination.All)
			{
				var models = await source.ToReadOnlyListAsync(cancellationToken).ConfigureAwait(false);
				return new(models);
			}

			// Like ToArrayQueryAsync, each row carries the count of the unpaged source alongside
			// its model, so one query returns both the page and the total.
			var queryFirst = await source
				.Select(e => new
				{
					Model = e,
					TotalCount = source.Count()
				})
				.ApplyPagination(pagination).ToListAsync(cancellationToken).ConfigureAwait(false);

			var count = queryFirst.Count;
			// An empty page reports a total of 0 even if earlier pages exist, because the total is
			// read from a returned row.
			var totalCount = queryFirst.FirstOrDefault()?.TotalCount ?? default;

			// Unwraps the models into a new read-only list, so the projection rows are not exposed
			// to callers.
			return new(
				queryFirst.Select(e => e.Model).ToList().AsReadOnly(),
				count,
				totalCount
			);
		}

		/// <summary>
		/// 記録を<paramref name="equalityComparer"/>で比較する集合として返す。
		/// </summary>
		/// <typeparam name="T">列挙の要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <param name="equalityComparer">要素の比較方法</param>
		/// <returns>集合</returns>
		internal static async Task<HashSet<T>> ToHashSetAsync<T>(this IQueryable<T> source, CancellationToken cancellationToken, IEqualityComparer<T> equalityComparer)
		{
			// The whole query is loaded before the set is built. Elements the comparer judges
			// equal keep only the first one, and a null comparer gives the default equality.
			var query = await source.ToListAsync(cancellationToken).ConfigureAwait(false);
			return new(query, equalityComparer);
		}

		/// <summary>
		/// 記録を読み取り専用のリストとして返す。
		/// </summary>
		/// <typeparam name="TEntity">列挙を構成する要素の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <returns>リスト</returns>
		internal static async Task<IReadOnlyList<TEntity>> ToReadOnlyListAsync<TEntity>(this IQueryable<TEntity> source, CancellationToken cancellationToken)
		{
			var f = await source.ToListAsync(cancellationToken).ConfigureAwait(false);
			// A read-only view over the loaded list; callers cannot add or remove items through
			// it.
			return f.AsReadOnly();
		}

		/// <summary>
		/// 記録を<paramref name="selector"/>で変換し、読み取り専用のリストとして返す。
		/// </summary>
		/// <typeparam name="TEntity">列挙を構成する要素の型</typeparam>
		/// <typeparam name="TResult">変換後の型</typeparam>
		/// <param name="source">列挙</param>
		/// <param name="cancellationToken">トランザクション中断トークン</param>
		/// <param name="selector">変換処理</param>
		/// <returns>リスト</returns>
		internal static async Task<IReadOnlyList<TResult>> ToReadOnlyListAsync<TEntity, TResult>(this IQueryable<TEntity> source, CancellationToken cancellationToken, Func<TEntity, TResult> selector)
		{
			// The selector runs in memory after loading, so it can use any .NET code, even code
			// the database provider cannot translate.
			var entities = await source.ToListAsync(cancellationToken).ConfigureAwait(false);
			return EnumerableExtensions.ToReadOnlyList(entities.Select(selector));
		}
	}
}
