/*
 * Checks the VAT rate of every item on a cash register receipt against a VAT rate schedule. The
 * outer validator applies the nested item validator to each entry of the request's Items, but only
 * when the request data is a cash register receipt. The item validator works out two things once,
 * when it is built: the issue date, and whether the receipt holds a returned item. For each item
 * it then tests the rate either at that exact date or against a range ending there, depending on
 * the item type.
 */
using System;
using System.Linq;
using Assertions;
using FluentValidation;
using Messages;
using WellaLio;
using WellaLio.Validation;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace VatRates;

internal sealed class RegisterReceiptValidator : FluentValidator<RegisterReceiptRequest>
{
    /// <summary>
    /// Created on first use and then reused, so one item validator serves every item of this
    /// request.
    /// </summary>
    private readonly Lazy<ReceiptItemValidator> _receiptItemValidator;

    public RegisterReceiptValidator(
        RegisterReceiptRequest request,
        DateTimeOffset issueDate,
        IVatRateSchedule validationOptions)
    {
        _receiptItemValidator = new Lazy<ReceiptItemValidator>(
            () => new ReceiptItemValidator(request.Data, issueDate, validationOptions));

        RuleForEach(m => ((CashRegisterReceiptBase)m.Data).Items)
            .SetValidator(m => _receiptItemValidator.Value)
            .When(m => m.Data is CashRegisterReceiptBase);
    }

    internal sealed class ReceiptItemValidator : FluentValidator<ReceiptItem>
    {
        public ReceiptItemValidator(
            ReceiptBase receipt,
            DateTimeOffset now,
            IVatRateSchedule rangeValidator)
        {
            // The receipt's own issue date takes precedence; the passed-in time is used when the
            // receipt is not printable or has no issue date.
            DateTimeOffset issueDate = (receipt as IPrintableReceipt)?.IssueDate ?? now;

            // Computed once for the whole receipt, so a positive item's check depends on the other
            // items around it.
            bool containsReturnedItem =
                (receipt as CashRegisterReceiptBase)?.Items.HasItemOfType(ReceiptItemType.Returned) is true;

            RuleFor(i => i.VatRate)
                .Must(IsIssueDateValid)
                .WithMessage(BuildVatRateMessage);

            bool IsIssueDateValid(ReceiptItem item, VatRate vatRate)
            {
                CashRegisterReceiptBase? cashRegisterReceipt = receipt as CashRegisterReceiptBase;
                if (cashRegisterReceipt is null)
                {
                    throw new InvalidOperationException(
                        Strings.ReceiptMustBeCashRegisterReceiptOrError_Exception);
                }

                // The validator is bound to the receipt it was built with; an item not found in it
                // by == ends in an exception rather than a failed rule.
                bool isInReceipt = cashRegisterReceipt.Items.Any(i => i == item);

                if (!isInReceipt)
                {
                    throw new InvalidOperationException(
                        Strings.ItemMustBeInCashRegisterReceiptOrError_Exception);
                }

                ReceiptItemType itemType = item.Type;
                bool useRange;

                switch (itemType)
                {
                    // Example: on a plain sale a positive item is checked at the exact issue date,
                    // but once the same receipt also holds a returned item it is checked against
                    // the range.
                    case ReceiptItemType.Positive:
                        useRange = containsReturnedItem;
                        break;

                    case ReceiptItemType.Returned:
                    case ReceiptItemType.Correction:
                    case ReceiptItemType.Advance:
                    case ReceiptItemType.Voucher:
                        useRange = true;
                        break;

                    case ReceiptItemType.Discount:
                        useRange = false;
                        break;

                    case ReceiptItemType.ReturnedContainer:
                        // Returned-container items pass without consulting the schedule at all.
                        return true;

                    default:
                        throw new NotImplementedException(
                            $"{Strings.ReceiptItem_Type_3f1dfec6}{itemType}{Strings.IsNotImplemented_69ad5aa1}");
                }

                if (!useRange)
                {
                    return rangeValidator.IsRateValid(vatRate, issueDate);
                }

                return rangeValidator.IsRateValid(vatRate, new DateTimeOffsetRange(null, issueDate));
            }

            string BuildVatRateMessage(ReceiptItem item)
            {
                return
                    $"{Strings.SearchedVatRateIsNotInRange_Exception} " +
                    $"(VAT={item.VatRate.ToDecimal()}%, IssueDate={issueDate:s}";
            }
        }
    }
}
