/*
 * Pairs a location request entry with its response entry and exposes each through a typed property
 * that casts the base value.
 */
using WellaLio.Storage.Indexing.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
	internal sealed class LocationRegistrationEntryExchange : RegistrationEntryExchange
	{
		#region Construction and Destruction

		public LocationRegistrationEntryExchange(LocationRegistrationRequestEntry request, LocationRegistrationResponseEntry response)
			: base(request, response)
		{
		}

		#endregion

		#region Properties (Navigation)

		/// <summary>
		/// The cast passes null through but throws if the base holds another entry type.
		/// </summary>
		public new LocationRegistrationRequestEntry Request => (LocationRegistrationRequestEntry)base.Request;

		public new LocationRegistrationResponseEntry Response => (LocationRegistrationResponseEntry)base.Response;

		#endregion
	}
}
