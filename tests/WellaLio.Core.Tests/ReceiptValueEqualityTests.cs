/*
 * Checks the value semantics of receipt data types: equality operators, hash codes that agree with
 * equality, inequality of nearly identical codes, and a receipt keeping the ICO taken from its
 * data.
 */
using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class ReceiptValueEqualityTests
{
    [Fact]
    public void ReceiptNumberRangesCompareWithOperators()
    {
        var range = ReceiptNumberRange.Create((ReceiptNumber)5u);

        Assert.True(range == ReceiptNumberRange.Create((ReceiptNumber)5u));
        // Comparing with null through != must not throw and must report inequality.
        Assert.True(range != null);
    }

    [Fact]
    public void EqualValuesHaveEqualHashCodes()
    {
        // Receipt ids ignore letter case, payment lists ignore payment order.
        var id = new GarleLiaReceiptId("ABC123-DEF456");
        var sameId = new GarleLiaReceiptId("abc123-def456");
        Assert.Equal(id, sameId);
        Assert.Equal(id.GetHashCode(), sameId.GetHashCode());

        var cash = new ReceiptPayment(new ReceiptPaymentName("Hotovost"), 20m);
        var card = new ReceiptPayment(new ReceiptPaymentName("Karta"), 5m);
        // The same two payments in swapped order must be equal and hash alike, or a hash set would
        // keep both.
        var payments = new ReceiptPayments(new[] { cash, card });
        var reordered = new ReceiptPayments(new[] { card, cash });
        Assert.True(payments.Equals(reordered));
        Assert.Equal(payments.GetHashCode(), reordered.GetHashCode());
    }

    [Fact]
    public void DistinctReceiptCodesCompareUnequal()
    {
        // The two codes differ only in their last character.
        var okp = new OKP("0123abcd-0123abcd-0123abcd-0123abcd-0123abcd");
        var other = new OKP("0123abcd-0123abcd-0123abcd-0123abcd-0123abce");

        Assert.False(okp == other);
    }

    [Fact]
    public void ReceiptKeepsAnEightDigitIco()
    {
        var data = Receipts.Deposit();
        data.ICO = new ICO("12345678");

        Assert.Equal("12345678", (string)new ReceiptRegistrationRequestReceipt(data).ICO);
    }
}
