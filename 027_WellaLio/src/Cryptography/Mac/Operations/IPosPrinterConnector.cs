namespace Cryptography.Mac.Operations;

internal interface IPosPrinterConnector
{
}
