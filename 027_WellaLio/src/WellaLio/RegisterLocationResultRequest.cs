/*
 * Snapshot of a location registration request for use in result objects: its id, external id,
 * request date, sending count and location data. FromLocationRequest copies these values from a
 * LocationRegistrationRequest and its header.
 */
#region Using directives

using System;

#endregion

namespace WellaLio
{
	public sealed class RegisterLocationResultRequest : RegisterResultRequest
	{
		public RegisterLocationResultRequest( Guid id, Identifier externalId, DateTimeOffset date, uint sendingCount, LocationRegistrationRequestLocation data )
		: base( id, externalId, date, sendingCount, data ){}

		/// <summary>
		/// Casts the base data back to the location type. The only constructor accepts
		/// LocationRegistrationRequestLocation, so the cast matches the stored value.
		/// </summary>
		public new LocationRegistrationRequestLocation Data => (LocationRegistrationRequestLocation)base.Data;

		internal static RegisterLocationResultRequest FromLocationRequest( LocationRegistrationRequest request )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );

			return new RegisterLocationResultRequest( request.Id, request.ExternalId, request.Header.RequestDate, request.Header.SendingCount,
			                                          request.Data );
		}
	}
}
