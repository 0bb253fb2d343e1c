namespace App.Serialization;

internal enum NonfiscalReceiptContentFlags
{
    PriceInformation,
}
