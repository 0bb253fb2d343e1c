namespace WellaLio.Resources;

/// <summary>
/// Messages of the domain value checks and the receipt validators.
/// </summary>
public static class ValidationMessages
{
    public const string InvalidFormat = "The value has an invalid format.";
    /// <summary>
    /// Not a full message: it ends in an opening quote, and ParameterName begins with the closing
    /// one.
    /// </summary>
    public const string InvalidEmailAddress = "The e-mail address '";
    public const string ParameterName = "' is not valid.";
    /// <summary>
    /// The limit of 50 is written into the text, so a changed limit needs this text changed too.
    /// </summary>
    public const string CertificateNameLargerThan50Characters = "The certificate name must not be longer than 50 characters.";
    public const string CorporateBodyFullNameHasInvalidFormat = "The corporate body full name has an invalid format.";
    public const string OtherLocationHasInvalidFormat = "The other location has an invalid format.";

    public const string IncorrectUnitPriceSignForGivenItemType = "The sign of the unit price does not match the item type.";
    public const string PriceMustBeEqualToMultiplicationOfUnitPriceAndQuantity = "The price must equal the unit price multiplied by the quantity.";
    public const string ReturnedContainerMustBeNonTaxable = "A returned container must be non-taxable.";
    public const string NonTaxableItemMustBeOfPositiveDiscountReturnedContainerOrCorrectionType = "A non-taxable item must be a positive, discount, returned container or correction item.";
    public const string SpecialRegulationIsOnlyAllowedForVatFreeOrNonTaxableItems = "A special regulation is only allowed for VAT-free or non-taxable items.";
    public const string RoundingNotAllowedForCashTransferReceiptTypes = "Rounding is not allowed for deposit and withdraw receipts.";
    public const string ParagonIsNotAllowedForThisType = "A paragon is not allowed for this receipt type.";
    public const string OnlyItemsWithZeroVatRateAllowedForNonTaxPayer = "A non-VAT payer may only register items with a zero VAT rate.";
    public const string MaxItemsCountExceeded = "The maximum number of items was exceeded.";
    public const string PaymentsTotalAmountMustBeAboveReceiptAmount = "The total of the payments must not be below the receipt amount.";
    public const string DiscountAmountMustNotExceedOtherItemsAmount = "The discount amount must not exceed the amount of the other items.";
    public const string AdvanceItemsMustBeAssociatedWithPositiveItem = "An advance item must be associated with a positive item.";
    public const string VoucherItemMustBeAssociatedWithPositiveItem = "A voucher item must be associated with a positive item.";
    public const string InvoiceNumberMustNotBeWhiteSpace = "The invoice number must not be white space.";

    /// <summary>
    /// The bounds in these texts are fixed. A changed range needs the text changed as well.
    /// </summary>
    public const string InvalidLatitudeValue = "The latitude must be between -90 and 90 degrees.";
    public const string InvalidLongitudeValue = "The longitude must be between -180 and 180 degrees.";
    public const string InvalidReceiptItemName = "The receipt item name has an invalid format.";
    public const string InvalidReferenceReceiptIdFormat = "The reference receipt id has an invalid format.";
    /// <summary>
    /// Format string: pass the lowest and then the highest rate to string.Format.
    /// </summary>
    public const string InvalidVatRateRangeFormat = "The VAT rate must be between {0} and {1} with at most two decimal places.";
    public const string InvalidVoucherFormat = "The voucher number has an invalid format.";
    public const string MaxPaymentsCountExceeded = "The maximum number of payments was exceeded.";
    /// <summary>
    /// Format string: {0} is the minimum rounding amount and {1} the maximum.
    /// </summary>
    public const string RoundingAmountRangeFormat = "The rounding amount must be between {0} and {1}.";
    /// <summary>
    /// Format string: {0} is the character code and {1} its index in the text.
    /// </summary>
    public const string TextContainsForbiddenCharacterOnIndexFormat = "The text contains a forbidden character (code {0}) at index {1}.";
    public const string VatRateMustBeEqualToZeroTenOrTwenty = "The VAT rate must be 0, 10 or 20.";
}
