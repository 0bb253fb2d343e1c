/*
 * Models the response side of a location registration, mirroring the request class. Create builds
 * the entity from an exchange, and CreateEntry converts an entity back into an entry. When
 * navigation is requested, each method builds the opposite side through the request class's
 * matching method with includeNavigationProperties set to false, then links the pair. A response
 * cannot be created from an exchange that lacks a response entry.
 */
using System;

using WellaLio.Core.Data;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
	internal sealed class LocationRegistrationResponse : RegistrationResponse
	{
		#region Construction and Destruction

		public LocationRegistrationResponse()
		{
			Type = RegistrationType.Location;
		}

		#endregion

		#region Propertis (Navigation)

		public new LocationRegistrationRequest Request
		{
			get => (LocationRegistrationRequest)base.Request;
			set => base.Request = value;
		}

		#endregion

		#region Methods (Public)

		internal LocationRegistrationResponseEntry ToLocationRegistrationResponseEntry(bool includeNavigationProperties = true)
		{
			return CreateEntry(this, includeNavigationProperties);
		}

		#endregion

		#region Methods (Inherited+Overriden)

		public override RegistrationResponseEntry ToRegistrationResponseEntry(bool includeNavigationProperties = true)
		{
			return ToLocationRegistrationResponseEntry(includeNavigationProperties);
		}

		#endregion

		#region Methods (Static Internal)

		internal static LocationRegistrationResponse Create(LocationRegistrationEntryExchange exchange, bool includeNavigationProperties)
		{
			if (exchange == null) throw new ArgumentNullException(nameof(exchange));
			// Every field except the cash register code is read from the response entry, so it
			// must be present here, unlike on the request side.
			if (exchange.Response == null) throw new ArgumentException("Response is not set.", nameof(exchange));

			// CashRegisterCode is read from the request entry, so exchange.Request must also be
			// non-null.
			var response = new LocationRegistrationResponse
			{
				Id = exchange.Response.Id,
				Address = exchange.Response.Address,
				BlocksCount = exchange.Response.BlocksCount,
				Date = exchange.Response.Date,
				RequestUUID = exchange.Response.RequestUUID,
				Type = exchange.Response.Type,
				CashRegisterCode = exchange.Request.CashRegisterCode,
				IsProcessed = exchange.Response.IsProcessed,
				Request = null
			};

			if (includeNavigationProperties)
			{
				// The nested request is built without navigation, so it arrives with no response
				// of its own and this one is attached to it.
				var request = LocationRegistrationRequest.Create(exchange, false);

				request.Response = response;
				response.Request = request;
			}

			return response;
		}

		internal static LocationRegistrationResponseEntry CreateEntry(LocationRegistrationResponse response, bool includeNavigationProperties)
		{
			if (response == null) throw new ArgumentNullException(nameof(response));

			var entry = new LocationRegistrationResponseEntry
			{
				Id = response.Id,
				Address = response.Address,
				BlocksCount = response.BlocksCount,
				Date = response.Date,
				RequestUUID = response.RequestUUID,
				IsProcessed = response.IsProcessed,
				Request = null
			};

			// Only a request already linked to this response is converted, and it is converted
			// without navigation, which stops a cycle.
			if (includeNavigationProperties)
			{
				var request = response.Request;

				if (request != null)
				{
					var requestEntry = LocationRegistrationRequest.CreateEntry(request, false);

					requestEntry.Response = entry;
					entry.Request = requestEntry;
				}
			}

			return entry;
		}

		#endregion
	}
}
