/*
 * Builds result objects for a location registration from the stored request and, when one exists,
 * the response's process date or an error. Every Create overload first converts the
 * LocationRegistrationRequest through RegisterLocationResultRequest.FromLocationRequest. It then
 * calls the base constructor that matches what is known: request only, request with response, or
 * request with error. The exchange overload chooses among the other three by looking at the
 * exchange's response record.
 */
#region Using directives

using System;
using WellaLio.Core.Data;

#endregion

namespace WellaLio
{
	public sealed class RegisterLocationResult : RegisterResult
	{
		#region Construction
		public RegisterLocationResult( RegisterLocationResultRequest request ) : base( request ){}

		public RegisterLocationResult( RegisterLocationResultRequest request, RegisterLocationResultResponse response ) : base( request, response ){}

		public RegisterLocationResult( RegisterLocationResultRequest request, GarleLiaError garleLiaError ) : base( request, garleLiaError ){}

		public RegisterLocationResult( RegisterLocationResultRequest request, RegisterLocationResultResponse response, GarleLiaError error, bool? isSuccessful ) : base( request, response, error, isSuccessful ){}

		#endregion

		#region exposed Properties

		/// <summary>
		/// The new keyword hides the base property with the narrower type. The cast matches
		/// whenever the base returns the request object these constructors received, and every
		/// Create overload passes a RegisterLocationResultRequest.
		/// </summary>
		public new RegisterLocationResultRequest Request => (RegisterLocationResultRequest)base.Request;

		public new RegisterLocationResultResponse Response => (RegisterLocationResultResponse)base.Response;
		#endregion

		#region exposed Methods
		public static RegisterLocationResult Create( LocationRegistrationRequest request )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );

			return new RegisterLocationResult( RegisterLocationResultRequest.FromLocationRequest( request ) );
		}

		public static RegisterLocationResult Create( LocationRegistrationRequest request, LocationRegistrationResult result )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );
			if( result == null ) throw new ArgumentNullException( nameof(result) );

			RegisterLocationResultRequest    resultRequest  = RegisterLocationResultRequest.FromLocationRequest( request );
			// Only the process date from the result's header reaches the response object. No other
			// part of the registration result is kept.
			RegisterLocationResultResponse   resultResponse = new RegisterLocationResultResponse( result.Header.ProcessDate );

			return new RegisterLocationResult( resultRequest, resultResponse );
		}

		public static RegisterLocationResult Create( LocationRegistrationRequest request, GarleLiaError error )
		{
			if( request == null ) throw new ArgumentNullException( nameof(request) );
			if( error == null   ) throw new ArgumentNullException( nameof(error) );

			return new RegisterLocationResult( RegisterLocationResultRequest.FromLocationRequest( request ), error );
		}

		public static RegisterLocationResult Create( LocationRegistrationRecordExchange exchange )
		{
			if( exchange == null ) throw new ArgumentNullException( nameof(exchange) );

			LocationRegistrationRequest  request  = exchange.RequestRecord.Request;
			RegisterLocationResult       result;

			// With no response record, the result holds the request alone, with neither a response
			// nor an error attached.
			if( exchange.ResponseRecord != null )
			{
				LocationRegistrationResponse response = exchange.ResponseRecord.Response;
				// IsSuccessful decides which overload runs. A successful response passes its
				// Result, which must be non-null; a failed one passes its Error, which must also
				// be non-null, or the overload throws ArgumentNullException.
				result = response.IsSuccessful ? Create( request, response.Result ) : Create( request, response.Error );
			}
			else
			{
				result = Create( request );
			}

			return result;
		}
		#endregion
	}
}
