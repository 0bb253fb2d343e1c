using WellaLio;
using WellaLio.Core.Data;

namespace WellaLio.Core.Tests;

public class ReceiptValidationTests
{
    [Fact]
    public void ValidReceiptPassesEveryRuleSet()
    {
        Assert.Empty(Receipts.Deposit().Validate().Errors);
    }

    [Fact]
    public void ReceiptRulesNameTheFailingMember()
    {
        static IEnumerable<string> Errors(Action<ReceiptRegistrationRequestReceiptData> change)
        {
            var data = Receipts.Deposit();
            change(data);
            return data.Validate().Errors.Select(e => e.MemberName);
        }

        // Cash transfers carry no rounding, no VAT and no invoice number.
        Assert.Contains("RoundingAmount", Errors(d => d.RoundingAmount = -0.02m));
        // A tax base needs its VAT amount.
        Assert.Contains("BasicVatAmount", Errors(d => d.TaxBaseBasic = 10m));
        Assert.Contains("InvoiceNumber", Errors(d => d.InvoiceNumber = new InvoiceNumber("F-1")));
        // A receipt that is no paragon is issued when it is created.
        Assert.Contains("IssueDate", Errors(d => d.IssueDate = d.CreateDate.AddMinutes(-1)));
        // A seller without an IC DPH declares no VAT; a VAT payer may.
        Action<ReceiptRegistrationRequestReceiptData> vat = d => { d.ReceiptType = ReceiptType.CashRegister; d.BasicVatAmount = 1m; d.TaxBaseBasic = 5m; };
        Assert.Contains("BasicVatAmount", Errors(vat));
        Assert.DoesNotContain("BasicVatAmount", Errors(d => { vat(d); d.ICDPH = new ICDPH("SK2020123456"); }));
        // An invoice needs its number; payments must cover the amount.
        Assert.Contains("InvoiceNumber", Errors(d => d.ReceiptType = ReceiptType.Invoice));
        Assert.Contains("Payments", Errors(d => d.Payments = new ReceiptPayments(new[] { new ReceiptPayment(new ReceiptPaymentName("Hotovost"), 20m) })));
    }
}
