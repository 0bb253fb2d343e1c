namespace WellaLio;

/// <summary>
/// What a non-fiscal (text) receipt carries beside its text.
/// </summary>
[Flags]
public enum NonfiscalReceiptContentFlags
{
    None = 0,
    PriceInformation = 1,
}
