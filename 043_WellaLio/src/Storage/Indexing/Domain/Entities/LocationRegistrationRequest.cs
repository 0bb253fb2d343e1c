/*
 * Models the request side of a location registration and converts between it and the stored
 * request and response entry pair. Create builds the entity from an exchange, and CreateEntry
 * turns an entity back into an entry. Each can also build the linked response through the response
 * class's matching method, called with includeNavigationProperties set to false. Passing false
 * stops the two classes from recursing into each other, and both navigation properties are then
 * pointed at each other.
 */
using System;

using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
	internal sealed class LocationRegistrationRequest : RegistrationRequest
	{
		#region Construction and Destruction

		public LocationRegistrationRequest()
		{
			Type = RegistrationType.Location;
		}

		#endregion

		#region Properties (Navigation)

		/// <summary>
		/// This hides the base property behind a typed view; the getter casts, so a base value of
		/// another response type throws.
		/// </summary>
		public new LocationRegistrationResponse Response
		{
			get => (LocationRegistrationResponse)base.Response;
			set => base.Response = value;
		}

		#endregion

		#region Methods (Public)

		internal LocationRegistrationRequestEntry ToLocationRegistrationRequestEntry(bool includeNavigationProperties = true)
		{
			return CreateEntry(this, includeNavigationProperties);
		}

		#endregion

		#region Methods (Inherited+Overriden)

		public override RegistrationRequestEntry ToRegistrationRequestEntry(bool includeNavigationProperties = true)
		{
			return ToLocationRegistrationRequestEntry(includeNavigationProperties);
		}

		#endregion

		#region Methods (Static Internal)

		internal static LocationRegistrationRequest Create(LocationRegistrationEntryExchange exchange, bool includeNavigationProperties)
		{
			if (exchange == null) throw new ArgumentNullException(nameof(exchange));

			// The initializer runs after the constructor, so Type is taken from the entry and
			// replaces the Location value set above.
			var request = new LocationRegistrationRequest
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
				Response = null
			};

			// The processed flag is copied from any response entry even when navigation is not
			// requested; without a response, SetIsProcessed is not called.
			if (exchange.Response != null)
				request.SetIsProcessed(exchange.Response.IsProcessed);

			if (includeNavigationProperties && exchange.Response != null)
			{
				// False makes the response's Create return a response without building a second
				// request that would call back here.
				var response = LocationRegistrationResponse.Create(exchange, false);

				response.Request = request;
				request.Response = response;
			}

			return request;
		}

		internal static LocationRegistrationRequestEntry CreateEntry(LocationRegistrationRequest request, bool includeNavigationProperties)
		{
			if (request == null) throw new ArgumentNullException(nameof(request));

			var entry = new LocationRegistrationRequestEntry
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
				Response = null
			};

			// Only a response already attached to this request is converted; the nested false call
			// stops it from converting this request again.
			if (includeNavigationProperties)
			{
				var response = request.Response;

				if (response != null)
				{
					var responseEntry = LocationRegistrationResponse.CreateEntry(response, false);

					responseEntry.Request = entry;
					entry.Response = responseEntry;
				}
			}

			return entry;
		}

		#endregion
	}
}
