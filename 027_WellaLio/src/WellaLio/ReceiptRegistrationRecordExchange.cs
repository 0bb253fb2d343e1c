/*
 * Narrows a general registration record exchange to receipts: the base class holds the request
 * record and optional response record, and this class reads them back as receipt types. It can
 * turn itself into a receipt register result or into a receipt exchange built from the unwrapped
 * request and response.
 */
using System.Diagnostics.CodeAnalysis;

namespace WellaLio
{
  /// <summary>
  /// Represents an exchange of registration records for a receipt.
  /// </summary>
  public sealed class ReceiptRegistrationRecordExchange : RegistrationRecordExchange
  {
    public ReceiptRegistrationRecordExchange(ReceiptRegistrationRequestRecord requestRecord, ReceiptRegistrationResponseRecord? responseRecord)
      : base(requestRecord, responseRecord)
    {
    }

    public new ReceiptRegistrationRequestRecord RequestRecord => (ReceiptRegistrationRequestRecord)base.RequestRecord;
    public new ReceiptRegistrationResponseRecord? ResponseRecord => (ReceiptRegistrationResponseRecord?)base.ResponseRecord;

    public override RegisterResult ToRegisterResult() => CreateRegisterReceiptResult();

    public override RegistrationExchange ToRegistrationExchange()
      => new ReceiptRegistrationExchange(RequestRecord.Request, ResponseRecord?.Response);

    public RegisterReceiptResult CreateRegisterReceiptResult() => RegisterReceiptResult.Create(this);
  }
}
