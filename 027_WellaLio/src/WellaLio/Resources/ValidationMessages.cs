namespace WellaLio.Resources;

/// <summary>
/// Messages of the domain value checks and the receipt validators.
/// </summary>
internal static class ValidationMessages
{
    internal const string InvalidFormat = "The value has an invalid format.";
    internal const string InvalidEmailAddress = "The e-mail address '";
    internal const string ParameterName = "' is not valid.";
    internal const string CertificateNameLargerThan50Characters = "The certificate name must not be longer than 50 characters.";
    internal const string CorporateBodyFullNameHasInvalidFormat = "The corporate body full name has an invalid format.";
    internal const string OtherLocationHasInvalidFormat = "The other location has an invalid format.";

    internal const string IncorrectUnitPriceSignForGivenItemType = "The sign of the unit price does not match the item type.";
    internal const string PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity = "The price must equal the unit price multiplied by the quantity.";
    internal const string ReturnedContainerMustBeNonTaxable = "A returned container must be non-taxable.";
    internal const string NonTaxableItemMustBeOfPositiveDiscountReturnedContainerOrCorrectionType = "A non-taxable item must be a positive, discount, returned container or correction item.";
    internal const string SpecialRegulationIsOnlyAllowedForVatFreeOrNonTaxableItems = "A special regulation is only allowed for VAT-free or non-taxable items.";
    internal const string RoundingNotAllowedForCashTransferReceiptTypes = "Rounding is not allowed for deposit and withdraw receipts.";
    internal const string ParagonIsNotAllowedForThisType = "A paragon is not allowed for this receipt type.";
    internal const string OnlyItemsWithZeroVatRateAllowedForNonTaxPayer = "A non-VAT payer may only register items with a zero VAT rate.";
    internal const string MaxItemsCountExceeded = "The maximum number of items was exceeded.";
    internal const string PaymentsTotalAmountMustBeAboveReceiptAmount = "The total of the payments must not be below the receipt amount.";
    internal const string DiscountAmountMustNotExceedOtherItemsAmount = "The discount amount must not exceed the amount of the other items.";
    internal const string AdvanceItemsMustBeAssociatedWithPositiveItem = "An advance item must be associated with a positive item.";
    internal const string VoucherItemMustBeAssociatedWithPositiveItem = "A voucher item must be associated with a positive item.";
    internal const string InvoiceNumberMustNotBeWhiteSpace = "The invoice number must not be white space.";
}
