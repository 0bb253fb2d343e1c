namespace ChduLite.Initialization;

internal abstract class SoapEnvelopeReader
{
}
