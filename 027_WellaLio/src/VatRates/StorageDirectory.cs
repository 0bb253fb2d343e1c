namespace VatRates;

internal abstract class StorageDirectory
{
}
