/*
 * Adapts raw registration responses to IEKasaClientResponse. The base class holds the response
 * message for text output and treats a response as successful when it has no error. Each sealed
 * subclass converts its result and error once, in the constructor, and then serves both from
 * fields.
 */
using WellaLio.Core;
using WellaLio.Core.Data;
using WellaLio.Core.Exceptions;

using WellaLioClient;
using System;
using WellaLio;

namespace Registration
{
  internal abstract class RegistrationResponseBase<T> : IEKasaClientResponse<T>
    where T : RegistrationResult
  {
    private readonly GarleLiaResponseMessage m_ResponseMessage;

    public abstract T Result { get; }
    public abstract GarleLiaRegistrationException Error { get; }

    protected RegistrationResponseBase( GarleLiaResponseMessage responseMessage )
    {
      m_ResponseMessage = responseMessage ?? throw new ArgumentNullException( nameof( responseMessage ) );
    }

    /// <summary>
    /// This is true whenever Error is null, even if Result is also null.
    /// </summary>
    public bool IsSuccessful => Error == null;

    public string ReadContentAsString()
    {
      // SaveOptions.DisableFormatting gives the serialized message without added indentation or
      // line breaks.
      return m_ResponseMessage.ToString( false, System.Xml.Linq.SaveOptions.DisableFormatting );
    }

    /// <summary>
    /// Sealed, so every subclass prints the raw response content.
    /// </summary>
    public sealed override string ToString()
    {
      return ReadContentAsString();
    }

    /// <summary>
    /// The non-generic interface sees the typed Result through this explicit implementation.
    /// </summary>
    RegistrationResult IEKasaClientResponse.Result => this.Result;
  }

  internal sealed class LocationRegistrationResponse : RegistrationResponseBase<LocationRegistrationResult>
  {
    private readonly LocationRegistrationResult m_Result;
    private readonly GarleLiaRegistrationException m_Error;

    /// <summary>
    /// The null-conditional call avoids a NullReferenceException, so a null response reaches the
    /// base constructor, which rejects it.
    /// </summary>
    public LocationRegistrationResponse( GarleLiaRegisterLocationResponse response ) : base( response?.GetResponseMessage() )
    {
      if( response == null )
        throw new ArgumentNullException( nameof( response ) );

      // Each part is converted only when present, so Result and Error can each be null.
      m_Result = response.Result?.ToLocationRegistrationResult();
      m_Error = response.Error?.ToGarleLiaRegistrationException();
    }

    public override LocationRegistrationResult Result => m_Result;
    public override GarleLiaRegistrationException Error => m_Error;
  }

  internal sealed class ReceiptRegistrationResponse : RegistrationResponseBase<ReceiptRegistrationResult>
  {
    private readonly ReceiptRegistrationResult m_Result;
    private readonly GarleLiaRegistrationException m_Error;

    public ReceiptRegistrationResponse( GarleLiaRegisterReceiptResponse response ) : base( response?.GetResponseMessage() )
    {
      if( response == null )
        throw new ArgumentNullException( nameof( response ) );

      // Converted the same way as in the location response, so either part may be null.
      m_Result = response.Result?.ToReceiptRegistrationResult();
      m_Error = response.Error?.ToGarleLiaRegistrationException();
    }

    public override ReceiptRegistrationResult Result => m_Result;
    public override GarleLiaRegistrationException Error => m_Error;
  }
}
