/*
 * Stores a receipt payment as its name and decimal amount, and rebuilds it by converting them back
 * to ReceiptPaymentName and Amount.
 */
#nullable enable

using System;
using WellaLio.Core.Data;

namespace WellaLio.Storage.DTOs;

internal sealed class ReceiptPaymentDTO
{
    public ReceiptPaymentDTO()
    {
    }
    public ReceiptPaymentDTO(ReceiptPayment model)
    {
        if (model is null)
        {
            throw (new ArgumentNullException(nameof(model)));
        }

        Amount = (decimal)model.Amount;
        Name = (string)model.Name;
    }

    public decimal Amount { get; set; }
    public string Name { get; set; } = null!;

    public ReceiptPayment ToReceiptPayment()
    {
        // Name comes before amount in the constructor, the reverse of the property order.
        return (new ReceiptPayment((ReceiptPaymentName)Name, (Amount)this.Amount));
    }
}
