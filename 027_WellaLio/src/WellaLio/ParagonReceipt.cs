/*
 * A paragon receipt: a cash register receipt that adds an issue date and a paragon number to the
 * base receipt's register code, items, texts and payments. Equality and hashing cover all of these
 * fields. ApplyTo adds the two extra fields when the receipt is written into registration request
 * data.
 */
using System;
using Assertions;
using WellaLio.Core.Data;

namespace WellaLio;

public sealed class ParagonReceipt : CashRegisterReceiptBase, IPrintableReceipt
{
    readonly DateTimeOffset issueDate;
    readonly ParagonNumber paragonNumber;

    /// <summary>
    /// Starts with an empty ReceiptItems collection.
    /// </summary>
    public ParagonReceipt(ORPCode cashRegisterCode, DateTimeOffset issueDate, ParagonNumber paragonNumber)
    : this(cashRegisterCode, issueDate, paragonNumber, new ReceiptItems())
    {
    }

    public ParagonReceipt(ORPCode cashRegisterCode, DateTimeOffset issueDate, ParagonNumber paragonNumber, ReceiptItems items)
    : base(cashRegisterCode, items)
    {
        this.issueDate = issueDate;
        this.paragonNumber = paragonNumber;
    }

    public override ReceiptType ReceiptType => ReceiptType.Paragon;
    public DateTimeOffset IssueDate => issueDate;
    public ParagonNumber ParagonNumber => paragonNumber;

    public override int GetHashCode()
    {
        var hash = new HashCode();

        hash.Add(CashRegisterCode);
        hash.Add(FooterText);
        hash.Add(HeaderText);
        hash.Add(IssueDate);
        hash.Add(Items);
        hash.Add(ParagonNumber);
        hash.Add(Payments);
        hash.Add(ReceiptType);

        return hash.ToHashCode();
    }

    /// <summary>
    /// Reached through the base type's equality check; it returns false for any receipt that is not
    /// a ParagonReceipt.
    /// </summary>
    protected override bool Equals(ReceiptBase other)
        => other is ParagonReceipt receipt && Equals(receipt);

    public bool Equals(ParagonReceipt? other)
    {
        if (other is null)
            return false;

        if ((object)this == other)
            return true;

        // Footer and header texts are cast to Core.Data.Text before ==, so that type's equality
        // operator decides the comparison.
        return ReceiptType == other.ReceiptType
            && CashRegisterCode == other.CashRegisterCode
            && (Core.Data.Text)FooterText == (Core.Data.Text)other.FooterText
            && (Core.Data.Text)HeaderText == (Core.Data.Text)other.HeaderText
            && IssueDate == other.IssueDate
            && ParagonNumber == other.ParagonNumber
            && ReceiptItems.Equals(Items, other.Items)
            && ReceiptPayments.Equals(Payments, other.Payments);
    }

    protected override void ApplyTo(ReceiptRegistrationRequestReceiptData data)
    {
        // The base call fills in the shared receipt fields first; this override then sets only the
        // paragon-specific ones.
        base.ApplyTo(data);
        data.IssueDate = IssueDate;
        data.ParagonNumber = ParagonNumber;
    }
}
