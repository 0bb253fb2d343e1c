/*
 * Turns location and receipt registration requests into application responses. Each handler awaits
 * its typed request and wraps the raw reply in the matching adapter from the responses file.
 * Client-library registration exceptions become application GarleLiaRegistrationException
 * instances, and WebException becomes NetworkException. Any other exception passes through
 * unchanged.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Threading;

using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

using WellaLioClient;
using WellaLio;

namespace Registration
{
  internal sealed class LocationRegistrationHandler : GarleLiaRegistrationCommunication<LocationRegistrationResult>
  {
    /// <summary>
    /// Kept alongside the base copy so GetResponseAsync can call the typed request and get a
    /// GarleLiaRegisterLocationResponse back.
    /// </summary>
    private readonly GarleLiaRegisterLocationRequest m_Request;
    public LocationRegistrationHandler( GarleLiaRegisterLocationRequest request ) : base( request )
    {
      m_Request = request ?? throw new ArgumentNullException( nameof( request ) );
    }

    public override async Task<IEKasaClientResponse<LocationRegistrationResult>> GetResponseAsync( CancellationToken cancellationToken )
    {
      GarleLiaRegisterLocationResponse response;
      try
      {
        response = await m_Request.GetResponseAsync( cancellationToken ).ConfigureAwait( false );
      }
      catch( WellaLioClient.Exceptions.GarleLiaRegistrationException fault )
      {
        // The client exception supplies only a message, so the error is built with a null code.
        var error = new GarleLiaError( fault.Message, default( int? ) );
        // The location handler replaces the client message with the generic network-failure text
        // and keeps the original as the inner exception.
        throw new GarleLiaRegistrationException( ApplicationMessages.NetworkFailureMessage, error, fault );
      }
      catch( WebException ex )
      {
        throw new NetworkException( ApplicationMessages.NetworkFailureMessage, ex );
      }
      // Reached only when the await completed without throwing.
      return new LocationRegistrationResponse( response );
    }
  }

  internal sealed class ReceiptRegistrationHandler : GarleLiaRegistrationCommunication<ReceiptRegistrationResult>
  {
    /// <summary>
    /// Typed copy of the request, for the same reason as in the location handler.
    /// </summary>
    private readonly GarleLiaRegisterReceiptRequest m_Request;
    public ReceiptRegistrationHandler( GarleLiaRegisterReceiptRequest request ) : base( request )
    {
      m_Request = request ?? throw new ArgumentNullException( nameof( request ) );
    }

    public override async Task<IEKasaClientResponse<ReceiptRegistrationResult>> GetResponseAsync( CancellationToken cancellationToken )
    {
      GarleLiaRegisterReceiptResponse response;
      try
      {
        response = await m_Request.GetResponseAsync( cancellationToken ).ConfigureAwait( false );
      }
      catch( WellaLioClient.Exceptions.GarleLiaRegistrationException fault )
      {
        var error = new GarleLiaError( fault.Message, default( int? ) );
        // Unlike the location handler, this keeps the client exception's own message as the outer
        // message.
        throw new GarleLiaRegistrationException( fault.Message, error, fault );
      }
      catch( WebException ex )
      {
        throw new NetworkException( ApplicationMessages.NetworkFailureMessage, ex );
      }
      return new ReceiptRegistrationResponse( response );
    }
  }
}
