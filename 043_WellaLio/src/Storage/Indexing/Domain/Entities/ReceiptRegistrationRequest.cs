/*
 * Models the request side of a receipt registration. It carries the same shared fields as other
 * registration requests and adds a receipt number split into number, month and year. Create builds
 * the entity from an exchange, and CreateEntry turns an entity back into an entry. Both can also
 * build the linked response through the response class's matching method with
 * includeNavigationProperties set to false, then point the two sides at each other. The three
 * receipt-number parts are copied in both directions alongside the shared fields.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
	internal sealed class ReceiptRegistrationRequest : RegistrationRequest, IReceiptIdQueryableModel
	{
		#region Construction and Destruction

		public ReceiptRegistrationRequest()
		{
			Type = RegistrationType.Receipt;
		}

		#endregion

		#region Properties (IReceiptIdQueryableModel)

		/// <summary>
		/// The three parts are stored in separately named columns; month is a byte and year a
		/// ushort, and no range check is made here.
		/// </summary>
		[Column("ReceiptNumber")]
		public uint ReceiptNumber { get; set; }

		[Column("ReceiptNumberMonth")]
		public byte ReceiptNumberMonth { get; set; }

		[Column("ReceiptNumberYear")]
		public ushort ReceiptNumberYear { get; set; }

		#endregion

		#region Properties (Navigation)

		/// <summary>
		/// This hides the base property behind a typed view; the getter casts, so a base value of
		/// another response type throws.
		/// </summary>
		public new ReceiptRegistrationResponse Response
		{
			get => (ReceiptRegistrationResponse)base.Response;
			set => base.Response = value;
		}

		#endregion

		#region Methods (Public)

		internal ReceiptRegistrationRequestEntry ToReceiptRegistrationRequestEntry(bool includeNavigationProperties = true)
		{
			return CreateEntry(this, includeNavigationProperties);
		}

		#endregion

		#region Methods (Inherited+Overriden)

		public override RegistrationRequestEntry ToRegistrationRequestEntry(bool includeNavigationProperties = true)
		{
			return ToReceiptRegistrationRequestEntry(includeNavigationProperties);
		}

		#endregion

		#region Methods (Static Internal)

		internal static ReceiptRegistrationRequest Create(ReceiptRegistrationEntryExchange exchange, bool includeNavigationProperties)
		{
			if (exchange == null) throw new ArgumentNullException(nameof(exchange));

			// Type comes from the entry and replaces the Receipt value set by the constructor,
			// because the initializer runs afterwards.
			var request = new ReceiptRegistrationRequest
			{
				Id = exchange.Request.Id,
				Address = exchange.Request.Address,
				BlocksCount = exchange.Request.BlocksCount,
				Date = exchange.Request.Date,
				UUID = exchange.Request.UUID,
				OriginUUID = exchange.Request.OriginUUID,
				SendingCount = exchange.Request.SendingCount,
				Type = exchange.Request.Type,
				CashRegisterCode = exchange.Request.CashRegisterCode,
				InternalId = exchange.Request.InternalId,
				ExternalId = exchange.Request.ExternalId,
				ReceiptNumberYear = exchange.Request.ReceiptNumberYear,
				ReceiptNumberMonth = exchange.Request.ReceiptNumberMonth,
				ReceiptNumber = exchange.Request.ReceiptNumber,
				Response = null
			};

			// The processed flag follows any response entry even when navigation is off; without
			// one, SetIsProcessed is not called.
			if (exchange.Response != null)
				request.SetIsProcessed(exchange.Response.IsProcessed);

			if (includeNavigationProperties && exchange.Response != null)
			{
				// False keeps the response's Create from building another request and calling back
				// into this method.
				var response = ReceiptRegistrationResponse.Create(exchange, false);

				response.Request = request;
				request.Response = response;
			}

			return request;
		}


		/// <summary>
		/// This copies the shared fields and the three receipt-number parts; a response entry is
		/// added only when navigation is requested and a response is attached.
		/// </summary>
		internal static ReceiptRegistrationRequestEntry CreateEntry(ReceiptRegistrationRequest request, bool includeNavigationProperties)
		{
			var entry = new ReceiptRegistrationRequestEntry
			{
				Id = request.Id,
				Address = request.Address,
				BlocksCount = request.BlocksCount,
				Date = request.Date,
				UUID = request.UUID,
				SendingCount = request.SendingCount,
				CashRegisterCode = request.CashRegisterCode,
				ExternalId = request.ExternalId,
				InternalId = request.InternalId,
				OriginUUID = request.OriginUUID,
				ReceiptNumber = request.ReceiptNumber,
				ReceiptNumberMonth = request.ReceiptNumberMonth,
				ReceiptNumberYear = request.ReceiptNumberYear,
				Response = null
			};

			if (includeNavigationProperties)
			{
				var response = request.Response;

				if (response != null)
				{
					var responseEntry = ReceiptRegistrationResponse.CreateEntry(response, false);

					// Both links are set before returning, so either side can reach the other.
					entry.Response = responseEntry;
					responseEntry.Request = entry;
				}
			}

			return entry;
		}

		#endregion
	}
}
