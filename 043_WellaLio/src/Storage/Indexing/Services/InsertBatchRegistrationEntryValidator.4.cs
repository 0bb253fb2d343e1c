/*
 * Reads registration rows from Entity Framework Core sets into small in-memory records that hold
 * only the row identifier, the cash register code, one key value (internal ID, external ID, or
 * receipt number with its month and year) and the origin UUID. Each loader runs one query that
 * selects just those columns, awaits the full list, then copies every row into its record type.
 * The nested record classes here also have Create factories that build the same shape from request
 * entries, so stored rows and incoming entries can be held in one type.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
namespace WellaLio.Storage.Indexing.Services
{
	internal sealed partial class InsertBatchRegistrationEntryValidator: IInsertBatchRegistrationEntryValidator, IInsertBatchEntryValidator<RegistrationEntry>
	{
		/// <summary>
		/// Rows whose InternalId is null are dropped by the query itself, so the result holds only
		/// rows that carry an internal ID; an empty set gives an empty list.
		/// </summary>
		private static async Task<IEnumerable<RegistrationInternalIdEntryContext>> FindInternalIdEntriesAsync<T>(DbSet<T> db, CancellationToken cancellationToken) where T: RegistrationRequest
		{
			// The anonymous projection runs inside the query so only these four columns are read;
			// the second Select runs in memory after ToListAsync, where the named record can be
			// built freely.
			return (await db
				.Where(i => i.InternalId != (null as string))
				.Select(i => new
				{
					i.Id,
					i.CashRegisterCode,
					i.InternalId,
					i.OriginUUID
				})
				.ToListAsync(cancellationToken)
				.ConfigureAwait(false))
				.Select(i => new RegistrationInternalIdEntryContext
				{
					Id = i.Id,
					CashRegisterCode = i.CashRegisterCode,
					InternalId = i.InternalId,
					OriginUUID = i.OriginUUID
				})
				.ToList();
		}

		/// <summary>
		/// Same two-step load as the internal ID loader, filtered on a non-null ExternalId instead.
		/// </summary>
		private static async Task<IEnumerable<RegistrationExternalIdEntryContext>> FindExternalIdEntriesAsync<T>(DbSet<T> db, CancellationToken cancellationToken) where T: RegistrationRequest
		{
			return (await db
				.Where(i => i.ExternalId != (null as string))
				.Select(i => new
				{
					i.Id,
					i.CashRegisterCode,
					i.ExternalId,
					i.OriginUUID
				})
				.ToListAsync(cancellationToken)
				.ConfigureAwait(false))
				.Select(i => new RegistrationExternalIdEntryContext
				{
					Id = i.Id,
					CashRegisterCode = i.CashRegisterCode,
					ExternalId = i.ExternalId,
					OriginUUID = i.OriginUUID
				})
				.ToList();
		}

		/// <summary>
		/// No filter is applied, so every row in the set is loaded; receipt number, month and year
		/// are copied as stored, with no check of their ranges.
		/// </summary>
		private static async Task<IEnumerable<RegistrationReceiptNumberEntryContext>> FindReceiptNumberEntriesAsync<T>(DbSet<T> db, CancellationToken cancellationToken) where T: Domain.Entities.Registration, IRegistrationOriginUuidQueryableModel, IReceiptIdQueryableModel
		{
			return (await db
				.Select(i => new
				{
					i.Id,
					i.CashRegisterCode,
					i.ReceiptNumber,
					i.ReceiptNumberMonth,
					i.ReceiptNumberYear,
					i.OriginUUID
				})
				.ToListAsync(cancellationToken)
				.ConfigureAwait(false))
				.Select(i => new RegistrationReceiptNumberEntryContext
				{
					Id = i.Id,
					CashRegisterCode = i.CashRegisterCode,
					ReceiptNumber = i.ReceiptNumber,
					ReceiptNumberMonth = i.ReceiptNumberMonth,
					ReceiptNumberYear = i.ReceiptNumberYear,
					OriginUUID = i.OriginUUID
				})
				.ToList();
		}

		/// <summary>
		/// Holds only the row identifier, its UUID and its origin UUID, with no cash register code.
		/// </summary>
		private sealed class RegistrationUuidEntryContext
		{
			public int Id { get; set; }
			public string? UUID { get; set; }
			public string? OriginUUID { get; set; }

			internal static RegistrationUuidEntryContext Create(RegistrationRequestEntry entry)
			{
				return new RegistrationUuidEntryContext
				{
					Id = entry.Id,
					UUID = entry.UUID,
					OriginUUID = entry.OriginUUID
				};
			}
		}

		private sealed class RegistrationExternalIdEntryContext
		{
			public int Id { get; set; }
			public string? CashRegisterCode { get; set; }
			public string? ExternalId { get; set; }
			public string? OriginUUID { get; set; }

			/// <summary>
			/// Copies the fields from a request entry so it has the same shape as a row read by
			/// FindExternalIdEntriesAsync.
			/// </summary>
			internal static RegistrationExternalIdEntryContext Create(RegistrationRequestEntry entry)
			{
				return new RegistrationExternalIdEntryContext
				{
					Id = entry.Id,
					CashRegisterCode = entry.CashRegisterCode,
					ExternalId = entry.ExternalId,
					OriginUUID = entry.OriginUUID
				};
			}
		}

		private sealed class RegistrationReceiptNumberEntryContext
		{
			public int Id { get; set; }
			public string? CashRegisterCode { get; set; }
			public uint ReceiptNumber { get; set; }
			public byte ReceiptNumberMonth { get; set; }
			public ushort ReceiptNumberYear { get; set; }
			public string? OriginUUID { get; set; }

			/// <summary>
			/// Takes the receipt-specific entry type, since only it carries the receipt number with
			/// its month and year.
			/// </summary>
			internal static RegistrationReceiptNumberEntryContext Create(ReceiptRegistrationRequestEntry entry)
			{
				return new RegistrationReceiptNumberEntryContext
				{
					Id = entry.Id,
					CashRegisterCode = entry.CashRegisterCode,
					ReceiptNumber = entry.ReceiptNumber,
					ReceiptNumberMonth = entry.ReceiptNumberMonth,
					ReceiptNumberYear = entry.ReceiptNumberYear,
					OriginUUID = entry.OriginUUID
				};
			}
		}
	}
}
