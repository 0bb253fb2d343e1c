/*
 * Builds ReceiptId values from a print context, a registration result or request, an existing
 * receipt id, or raw receipt fields. A context with a registration result uses the id from that
 * result; one without uses an id composed from the request fields.
 */
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio;

namespace App.Receipts.Printing
{
  internal sealed class ReceiptIdFactory
  {
    public static ReceiptId FromPrintContext(ReceiptPrintContext context)
    {
      if (ReferenceEquals(context, null))
      {
        throw new System.ArgumentNullException(nameof(context));
      }

      ReceiptRegistrationRequest request = context.Request;
      ReceiptRegistrationResult result = context.Result;

      // Without a result, the id is composed from the request fields instead of taken from
      // registration.
      if (result is null)
      {
        return FromRegistrationRequest(request);
      }
      else
      {
        return FromRegistrationResult(result);
      }
    }

    public static ReceiptId FromRegistrationResult(ReceiptRegistrationResult result)
    {
      // A null result gives a null string, which the ReceiptId constructor rejects with
      // ArgumentNullException.
      return new ReceiptId((string)result?.ReceiptData.Id);
    }

    public static ReceiptId FromReceiptId(GarleLiaReceiptId id)
    {
      return new ReceiptId((string)id);
    }

    public static ReceiptId FromRegistrationRequest(ReceiptRegistrationRequest request)
    {
      return FromReceipt(request?.Data?.OKP, request?.Data);
    }

    public static ReceiptId FromReceipt(OKP okp, ReceiptRegistrationRequestReceipt data)
    {
      return FromFields(okp, data.CashRegisterCode, data.CreateDate, data.ReceiptNumber, data.Amount);
    }

    public static ReceiptId FromFields(OKP okp, ORPCode orpcode, System.DateTimeOffset trn, ReceiptNumber seqNo, Amount amount)
    {
      if (okp == null)
      {
        throw new System.ArgumentNullException(nameof(okp));
      }

      if (orpcode == null)
      {
        throw new System.ArgumentNullException(nameof(orpcode));
      }

      // Fields are joined by commas in this order. The timestamp is 14 digits, year to second, in
      // the offset's own clock time. A null seqNo or amount becomes an empty field.
      return new ReceiptId(string.Join(",",
        okp,
        orpcode,
        trn.ToString("yyyyMMddHHmmss"),
        seqNo,
        amount));
    }
  }
}
