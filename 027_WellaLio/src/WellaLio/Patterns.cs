using System.Text.RegularExpressions;

namespace WellaLio;

/// <summary>
/// The formats the value types check (from their own rules: a DIČ is ten digits, an IČ DPH is "SK" and a DIČ,
/// a receipt id is the sales book or the cash register form), and the messages they throw with.
/// </summary>
internal static class Patterns
{
    internal static readonly Regex DicRegex = new Regex($"^{DistinguishedNameParts.TenDigitPattern}$");

    internal static readonly Regex IcdPhRegex = new Regex($"^SK{DistinguishedNameParts.TenDigitPattern}$");

    internal static readonly Regex GarleLiaReceiptIdRegex = new Regex("^[a-zA-Z0-9-_]{43}=$");

    internal static readonly Regex GarleLiaReceiptIdV2Regex = new Regex("^[a-zA-Z0-9]{6}-[a-zA-Z0-9]{6}$");

    internal static class ValidationMessageFormat
    {
        internal const string SlovakEconomicIdentificationNumber = "Value is invalid DIC.";

        internal const string ValueAddedTaxIdentificationNumber = "Value is invalid IC DPH.";

        internal const string GarleLiaReceiptId = "Value is invalid GarleLiaReceiptId.";
    }
}
