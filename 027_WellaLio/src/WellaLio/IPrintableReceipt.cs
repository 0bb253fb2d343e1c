namespace WellaLio;

internal interface IPrintableReceipt
{
}
