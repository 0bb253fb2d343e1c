namespace VatRates;

/// <summary>
/// Messages of the VAT rate definitions.
/// </summary>
internal static class Languages
{
    internal const string ConflictingRules = "A VAT rate needs a category exactly when it is not None, and must lie within the range of its category.";

    internal const string EndOfSpecifiedPeriodBeforeStart = "The end of the specified period is before its start.";
}
