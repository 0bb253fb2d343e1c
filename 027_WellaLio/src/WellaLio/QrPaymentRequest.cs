using System;
using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// A request to start a QR payment of an amount at a cash register.
/// </summary>
public sealed class QrPaymentRequest
{
    public QrPaymentRequest(string cashRegisterCode, decimal amount, string? comment = null, string? recipientMessage = null)
    {
        CashRegisterCode = new ORPCode(cashRegisterCode ?? throw new ArgumentNullException(nameof(cashRegisterCode)));
        Amount = amount;
        Comment = comment;
        RecipientMessage = new QrPaymentRecipientMessage(recipientMessage);
    }

    public ORPCode CashRegisterCode { get; }

    public Amount Amount { get; }

    public string? Comment { get; }

    public QrPaymentRecipientMessage RecipientMessage { get; }
}
